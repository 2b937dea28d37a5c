using System;
using System.Collections.ObjectModel;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using Tests.Database;

namespace Tests.Config
{
    [Collection("PostgreSQL")]
    public class ManageDatabasesTests
    {
        [Fact]
        public void NamedNewDatabaseIsCreatedOnTheCustomServerInUse()
        {
            using var db = new TestDatabase();
            var settings = ConfigDbServer.I;
            var (wasCustom, wasConnection) = (settings.IsUsingCustomServer, settings.CustomServerConnection);
            settings.IsUsingCustomServer = true;
            settings.CustomServerConnection = db.ServerConnection;
            var name = db.DatabaseName + "_new";
            try
            {
                // The list Load fills from the bundled server's pg_ctl, which the CI machine lacks.
                var page = new ConfigDatabasesViewModel { Databases = new ObservableCollection<DatabaseViewModel>() };
                page.CreateDatabaseCommand.Execute(null);
                page.SelectedDatabase.Name = name;
                page.SelectedDatabase.IsInEditMode = false;

                Assert.True(PgDatabaseHelper.DatabaseExists(name, db.ServerConnection));
                Assert.True(DatabaseService.IsBuilt(db.ServerConnection, name));
            }
            finally
            {
                PgDatabaseHelper.DropDatabase(db.ServerConnection, name);
                (settings.IsUsingCustomServer, settings.CustomServerConnection) = (wasCustom, wasConnection);
            }
        }
    }
}
