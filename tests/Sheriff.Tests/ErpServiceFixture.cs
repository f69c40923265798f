using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Npgsql;

namespace Sheriff.Tests
{
    /// <summary>
    /// The back-end stand-in on a free local port, over a database made from db/schema.sql with
    /// the rows the tests need. PostgreSQL must be running (stubs/ErpService/setup-postgres.sh);
    /// ERP_TEST_DB names the server connection, by default the role the script creates.
    /// </summary>
    public class ErpServiceFixture : IDisposable
    {
        public const string Company = "TestCo", User = "ana", Password = "secreta";
        public readonly string BaseUri;
        public readonly string ConnectionString;
        readonly WebApplication app;

        const string Rows = @"
INSERT INTO dbo.Companies (ID, Name) VALUES (1, 'TestCo');
INSERT INTO dbo.ServiceUsers (CompanyDB, UserName, PasswordHash, Role, UserID, Name, Email) VALUES ('TestCo', 'ana', md5('TestCo\ana' || 'secreta'), 'Employee', 7, 'Ana Pérez', 'ana@example.com');
INSERT INTO OADP (AttachPath, BitmapPath) VALUES ('C:\SAP\Attachments', 'C:\SAP\Bitmaps');
INSERT INTO CUFD (TableID, FieldID, AliasID, Descr, TypeID, EditType, EditSize) VALUES ('OSCL', 0, 'AG', 'Garantía', 'N', ' ', 6), ('SCL5', 0, 'OrdenDeServicio', 'Orden de servicio', 'A', ' ', 20);";

        public ErpServiceFixture() : this("sheriff_test" + Environment.GetEnvironmentVariable("APP_TEST_DB"), Rows) { }

        /// <summary>
        /// A fixture over its own database, made from db/schema.sql and the given rows.
        /// </summary>
        protected ErpServiceFixture(string database, string rows)
        {
            var server = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("ERP_TEST_DB") ?? "Host=127.0.0.1;Port=5432;Username=sheriff;Password=sheriff;Database=postgres");
            using (var connection = new NpgsqlConnection(server.ConnectionString))
            {
                connection.Open();
                new NpgsqlCommand($"DROP DATABASE IF EXISTS {database} WITH (FORCE)", connection).ExecuteNonQuery();
                new NpgsqlCommand($"CREATE DATABASE {database}", connection).ExecuteNonQuery();
            }
            // The connections an earlier fixture pooled died with its database.
            NpgsqlConnection.ClearAllPools();
            server.Database = database;
            ConnectionString = server.ConnectionString;
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                new NpgsqlCommand(ErpService.SqlRunner.SchemaText(Path.Combine(AppContext.BaseDirectory, "db")) + rows, connection).ExecuteNonQuery();
            }

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUri = $"http://127.0.0.1:{port}/";
            app = ErpService.Program.Create(new[] { "--ErpService:Url=" + BaseUri, "--ErpService:ConnectionString=" + ConnectionString,
                "--ErpService:FilesFolder=" + Path.Combine(Path.GetTempPath(), "erp-test-files-" + port) });
            app.StartAsync().Wait();
        }

        public void Dispose() => app.StopAsync().Wait();
    }
}
