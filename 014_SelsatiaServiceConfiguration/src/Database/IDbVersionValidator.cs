namespace Selsatia.Service.Configuration.Database
{
    /// <summary>
    ///     Validates database versions.
    /// </summary>
    public interface IDbVersionValidator
    {
        /// <summary>
        ///     Check the validity of a database, by assessing the version found in the database.
        /// </summary>
        /// <param name="dataSource">
        ///     The data source address of the database.
        /// </param>
        /// <param name="expectedDbVersion">
        ///     The expected schema version.
        /// </param>
        /// <returns>
        ///     True if the database is valid, false if the database has a different version or is broken.
        /// </returns>        
        bool CheckDbVersion(string dataSource, int expectedDbVersion);

        /// <summary>
        ///     Moves an existing database in the default database folder to a new backup location.
        /// </summary>
        void MoveDbToBackupFolder();        
    }
}
