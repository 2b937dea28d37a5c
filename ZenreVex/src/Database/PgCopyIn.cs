using System;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Writes rows into the current database through one binary COPY; the rows are committed on Dispose.
    /// </summary>
    public abstract class PgCopyIn<T> : IDisposable
    {
        private readonly NpgsqlConnection connection;
        private readonly NpgsqlBinaryImporter importer;

        /// <param name="copyCommand">"COPY table (columns) FROM STDIN (FORMAT BINARY)", its columns in the order WriteIntoStream writes them.</param>
        protected PgCopyIn(string copyCommand)
        {
            connection = ConnectionProvider.GetOpened();
            importer = connection.BeginBinaryImport(copyCommand);
        }

        public void Write(T item)
        {
            importer.StartRow();
            WriteIntoStream(item, importer);
        }

        protected abstract void WriteIntoStream(T item, NpgsqlBinaryImporter writer);

        public void Dispose()
        {
            try
            {
                importer.Complete();
            }
            finally
            {
                importer.Dispose();
                connection.Dispose();
            }
        }
    }
}
