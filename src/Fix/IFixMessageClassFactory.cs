using System;

namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
	/// <summary>
	/// Keys FIX messages and makes the objects they update. The library's callers implement it.
	/// </summary>
	public interface IFixMessageClassFactory : IDisposable
	{
		string GetPrimaryKey(FixMessage message);
		IFixObject CreateInstance(FixMessage message);
		bool ValidateUpdateMessage(FixMessage message, IFixObject fixObject);
		FixMessage ForceReinsert(FixMessage message, IFixObject fixObject);
	}
}
