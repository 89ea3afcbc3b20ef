namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper
{
    /// <summary>
    /// This type is a managed wrapper for retrieving failure diagnostic information
    /// </summary>
    public class MDiagnostic
    {
        /// <summary>
        /// This type holds no native state, so there is nothing to dispose.
        /// </summary>
        public MDiagnostic()
        { 

        }
    }
}
