using System;
using System.Reflection;

namespace CALRIRIX.GeneralFunctionLibrary
{
    public class L2AssemblyVersion
    {
        public static string Value
        {
            get
            {
                // Reports the calling assembly's version, not this library's.
                Version vers = Assembly.GetCallingAssembly().GetName().Version;
                string value = vers.Major.ToString("00");
                value += vers.Minor.ToString("00");
                value += vers.Build.ToString("00");
                value += vers.MinorRevision.ToString("0000");
                return value;
            }
        }
    }
}
