/*
 * Dictionary of IFixObject by string key; the copy constructor copies the pairs, and both
 * dictionaries share the same objects.
 */
using System.Collections.Generic;

namespace CALRIRIX.GeneralFunctionLibrary.Fix
{
    using System.Diagnostics.Contracts;

    public sealed class FixObjectCollection : Dictionary<string, IFixObject>
    {
        public FixObjectCollection()
            : base()
        {
        }

        public FixObjectCollection(FixObjectCollection other)
            : base(other)
        {
        }
    }
}
