using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace CALRIRIX.GeneralFunctionLibrary.Generics
{
    /// <summary>
    /// Base Clas for Generating Class Instances for supplied objects.
    /// </summary>
    public abstract class ClassFactoryBase
    {
        #region Class Fields
        private readonly object _syncRoot = new object();
        protected IList<MethodInfo> FactoryMap => _factoryMethods;
        private readonly List<MethodInfo> _factoryMethods = new List<MethodInfo>();
        #endregion

        /// <summary>
        /// Generic Factory Class to support creation of transformer based on a class instance    
        /// </summary>
        protected object internalCreateInstance(object[] obj)
        {
            object retVal;
            lock (_syncRoot)
            {
                // Methods are tried in registration order and the first non-null result wins, so
                // earlier entries take priority.
                foreach (var info in FactoryMap)
                {
                    // Each method is invoked as static with the whole array as its single
                    // argument, so it must take one object[] parameter.
                    retVal = info.Invoke(null, new object[] { obj });
                    if (retVal != null)
                    {
                        return retVal;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Method Used to give access to the derived class to add to the map
        /// </summary>
        /// <param name="info"></param>
        protected void AddEntry(MethodInfo info)
        {
            lock(_syncRoot)
            { 
                // Duplicates are not checked; adding the same method twice only repeats the
                // attempt.
                _factoryMethods.Add(info);
            }
        }
    }
}
