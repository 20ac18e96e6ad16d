using System;

namespace CALRIRIX.GeneralFunctionLibrary.RemoteConfigSystem
{
    /// <summary>
    /// Names the account whose settings the config stores keep.
    /// </summary>
    public sealed class RemoteConfigService
    {
        private static readonly RemoteConfigService _instance = new RemoteConfigService();

        private RemoteConfigService()
        {
        }

        public static RemoteConfigService Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The account of the user the program runs as.
        /// </summary>
        public string GetUserAccount()
        {
            return Environment.UserName;
        }
    }
}
