using System.Resources;



namespace DTM
{
    /// <summary>
    /// Holds no state; the constructor does nothing.
    /// </summary>
    public class cJlink
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public cJlink()
        {
        } // end of constructor
    } // end of class cJlink
} // end of namespace
