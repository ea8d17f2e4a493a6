namespace Selsatia.BaseSystem.Data
{
    /// <summary>
    /// Provides an API to initialize any underlying data store such as creating 
    /// the relational database tables. Note that the owner resposibility of 
    /// disposing an instance of the bootstrapper should take place after instance's
    /// initialization so that underlying database connection is also disposed.
    /// </summary>
    public interface IDatabaseBootstrapper
    {
        /// <summary>
        /// Performs the necessary initialization of the underlying data store.
        /// <param name="overwriteExisting">If true, deletes the existing tables.</param>
        /// </summary>
        void Initialize(bool overwriteExisting = false,bool executeVacuum = false);
    }
}
