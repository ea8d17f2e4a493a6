/*
 * Checks the version stored in an SQLite database and moves a database file aside into numbered
 * backups. CheckDbVersion opens its own connection from the data source it is given.
 * MoveDbToBackupFolder works only on the file path passed to the constructor, so the two methods
 * are independent and can be called in either order.
 */
namespace Selsatia.Service.Configuration.Database
{
    using System;
    using System.Data;
    using System.Data.SQLite;
    using System.IO;
    using Selsatia.Service.Configuration.Data;

    /// <inheritdoc />
    public class DbVersionValidator : IDbVersionValidator
    {
        private readonly string filePath;
        private SQLiteCommand command;

        public DbVersionValidator(string filePath)
        {
            this.filePath = filePath;
        }

        /// <inheritdoc />
        public bool CheckDbVersion(string dataSource, int expectedDbVersion)
        {
            bool isVersionCorrect = false;

            using (var connection = new SQLiteConnection(dataSource))
            {
                connection.Open();
                try
                {
                    using (command = new SQLiteCommand(connection))
                    {
                        command.CommandText = string.Format("SELECT dbversion FROM {0}", SqliteSqlDefinitions.VersionTableName);

                        using (var reader = command.ExecuteReader())
                        {
                            // Every row is read, and the result is true if any row's version
                            // equals the expected one; a later non-matching row does not reset it,
                            // and no rows leaves it false.
                            while (reader.Read())
                            {
                                var dbVersion = reader.GetString(0);
                                // The version is read as text and then parsed, so "3" matches an
                                // expected version of 3; a non-numeric value throws
                                // FormatException, which the SQLiteException catch below does not
                                // handle.
                                if (Convert.ToInt32(dbVersion) == expectedDbVersion)
                                {
                                    isVersionCorrect = true;
                                }
                            }
                        }
                    }
                }
                catch (SQLiteException)
                {
                    // A missing version table or any other SQLite error is reported as a wrong
                    // version instead of being thrown to the caller.
                    isVersionCorrect = false;
                }
                finally
                {
                    connection.Close();
                }
            }

            return isVersionCorrect;
        }

        public void MoveDbToBackupFolder()
        {
            string directory = Path.GetDirectoryName(this.filePath);
            int counter = 1;
            bool isSuccess = false;

            do
            {
                // Backups go to a "backup" subfolder beside the database file and are named
                // Backup1.db, Backup2.db and so on.
                var backupFilePath = Path.Combine(directory, "backup");
                var backupPath = Path.Combine(backupFilePath, "Backup" + counter.ToString() + ".db");
                try
                {
                    if (!Directory.Exists(backupFilePath))
                    {
                        Directory.CreateDirectory(backupFilePath);
                    }

                    File.Move(this.filePath, backupPath);
                    isSuccess = true;
                }
                catch (IOException)
                {
                    // Only an existing target file moves on to the next number. Any other
                    // IOException is passed to the caller.
                    if (!File.Exists(this.filePath) || !File.Exists(backupPath))
                    {
                        throw;
                    }

                    // For example, with Backup1.db and Backup2.db already present, the move fails
                    // twice and succeeds on the third pass as Backup3.db.
                    counter++;
                }
            }
            while (!isSuccess);
        }
    }
}
