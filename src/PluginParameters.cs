/*
 * Holds a raw parameter string fixed at construction, alongside settable string values that start
 * empty and two unsigned throttle levels that start at 200; none of the accessors validate or
 * transform what they store.
 */
namespace CALRIRIX.GeneralFunctionLibrary
{
    /// <summary>
    /// This class holds the parameter details specified in a plugin's config file.
    /// </summary>

    public class PluginParameters
    {

        /// <summary>
        /// Assigned only by the constructor and readonly afterwards, so it holds whatever was
        /// passed in, null included.
        /// </summary>
        private readonly string _parameters = null;

        /// <summary>
        /// These strings start as empty rather than null, so reading a value that was never set
        /// yields an empty string.
        /// </summary>
        private string m_fill               = string.Empty;
        private string m_partialFill        = string.Empty;
        private string m_rejected           = string.Empty;
        private string m_replaced           = string.Empty;
        private string m_transformExpand    = string.Empty;
        private string m_transformRetract   = string.Empty;
        private string m_oneClickDeal       = string.Empty;

        /// <summary>
        /// Both levels default to 200 until set; being uint, they cannot hold negative values.
        /// </summary>
        private uint _throttle_level1 = 200;
        private uint _throttle_level2 = 200;

        public PluginParameters ( string parameters )
        {
            this._parameters = parameters;
        }

        /// <summary>
        /// Virtual, so a subclass may return something other than the constructor argument.
        /// </summary>
        public virtual string Parameters
        {
            get { return this._parameters; }
        }

        public string Fill
        {
            get { return m_fill; }
            set { m_fill = value; }
        }

        public string PartialFill
        {
            get { return m_partialFill; }
            set { m_partialFill = value; }
        }

        public string Rejected
        {
            get { return m_rejected; }
            set { m_rejected = value; }
        }

        public string Replaced
        {
            get { return m_replaced; }
            set { m_replaced = value; }
        }

	    public string TransformExpand
	    {
	        get { return m_transformExpand; }
	        set { m_transformExpand = value; }
	    }

	    public string TransformRetract
	    {
	        get { return m_transformRetract; }
	        set { m_transformRetract = value; }
	    }

	    public string OneClickDeal
        {
            get { return m_oneClickDeal; }
            set { m_oneClickDeal = value; }
        }

	    /// <summary>
	    /// The setter stores any uint, zero included, with no range check.
	    /// </summary>
	    public uint Level1Throttle
        {
            get { return this._throttle_level1; }
            set { this._throttle_level1 = value; }
        }
        public uint Level2Throttle
        {
            get { return this._throttle_level2; }
            set { this._throttle_level2 = value; }
        }
    }
}
