/*
 * Copies an object by binary-serializing it into a memory stream, rewinding, then deserializing;
 * every object in the graph must be serializable.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CALRIRIX.GeneralFunctionLibrary.Generics
{

	public static class ObjectFactory
	{
		public static T DeepClone<T>(T obj)
		{
		    using (var ms = new MemoryStream())
		    {
		        var bf = new BinaryFormatter();
		        bf.Serialize(ms, obj);
		        ms.Position = 0;

		        return (T)bf.Deserialize(ms);
		    }
		}

	}


}
