/*
 * Checks the SQL built by the DataAccess layer against FakeSqlDataSource, which records every
 * query with its parameter names and values and returns rows set up by the test. Part maps the
 * Parts table with ID as its key. CallFilter shows how ParameterParsing turns the properties of an
 * object into WHERE conditions. ObjectSourceController pages an ObjectSource with a count query
 * followed by a TOP query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess;
using VmTools;
using Xunit;

namespace Sheriff.Tests
{
    /// <summary>
    /// A minimal DbObject over Parts: its constructors cover a new object, raw row data, and
    /// loading by ID.
    /// </summary>
    public class Part : DbObject<Part, int>
    {
        public Part() : base("Parts") { }
        protected Part(Dictionary<string, object> data) : base("Parts", data) { }
        public Part(ISqlDataSource db, int id) : base("Parts", "SELECT T0.* FROM Parts AS T0", db, id) { }

        /// <summary>
        /// The QueryParameter(true) key is used in the WHERE of updates and deletes, and is left
        /// out of the INSERT columns and the SET list.
        /// </summary>
        [QueryParameter(true)]
        public int ID { get => GetProperty<int>(); set => SetProperty(value); }
        public string Name { get => GetProperty<string>(); set => SetProperty(value); }
        public decimal? Price { get => GetProperty<decimal?>(); set => SetProperty(value); }

        /// <summary>
        /// Wrappers that expose the protected Create, Update and Delete to the tests.
        /// </summary>
        public void Insert(ISqlDataSource db) => Create(db);
        public void Save(ISqlDataSource db) => Update(db);
        public void Remove(ISqlDataSource db) => Delete(db);
    }

    /// <summary>
    /// Each property becomes one condition, named by its QueryParameter name if it has one. IN
    /// splits a comma list, and NonQueryParameter keeps Ignored out.
    /// </summary>
    public class CallFilter
    {
        [QueryParameter("custmrName")]
        public string Customer { get; set; }
        public int? Status { get; set; }
        public DateTime?[] Date { get; set; }
        [QueryParameter(QueryOperator.IN)]
        public string Country { get; set; }
        [QueryParameter(true)]
        public int? ID { get; set; }
        [NonQueryParameter]
        public string Ignored { get; set; } = "x";
    }

    public class DataAccessTests
    {
        [Fact]
        public void DbObjectBuildsLoadInsertUpdateAndDeleteSql()
        {
            var db = new FakeSqlDataSource { Rows = { new() { ["ID"] = 7, ["Name"] = "Valve", ["Price"] = 2.5m } } };
            var part = new Part(db, 7);
            Assert.Equal("SELECT T0.* FROM Parts AS T0 WHERE T0.ID = @_id_", db.Calls[0].Query);
            Assert.Equal(new object[] { 7 }, db.Calls[0].Values);
            Assert.Equal("Valve", part.Name);

            var fresh = new Part { Name = "Pump" };
            fresh.Insert(db);
            // Only Name was set on the new object, so it is the only column inserted.
            Assert.Equal("INSERT INTO Parts ([Name]) VALUES (@_Name)", db.Calls[1].Query);
            Assert.Equal(new[] { "@_Name" }, db.Calls[1].Names);

            part.Price = null;
            part.Save(db);
            Assert.Equal("UPDATE Parts SET [Name] = @_Name, [Price] = @_Price WHERE ID = @_id_", db.Calls[2].Query);
            Assert.Equal(new[] { "@_Name", "@_Price", "@_id_" }, db.Calls[2].Names);
            // A null Price is sent as DBNull.Value, and the key is bound last.
            Assert.Equal(new object[] { "Valve", DBNull.Value, 7 }, db.Calls[2].Values);

            part.Remove(db);
            Assert.Equal("DELETE FROM Parts WHERE ID = @_id_", db.Calls[3].Query);
        }

        [Fact]
        public void ParseBuildsFiltersFromParameterObjects()
        {
            // The customer text "50%_!" is escaped with '!': % becomes !%, _ becomes !_, and !
            // becomes !!. It is then wrapped in %, giving "%50!%!_!!%". The Date pair has no upper
            // end, so it becomes Date >= @Date. "ES, MX" becomes two trimmed IN parameters.
            var filter = new CallFilter { Customer = "50%_!", Status = 3, Date = new DateTime?[] { new DateTime(2026, 1, 1), null }, Country = "ES, MX" };
            ParameterParsing.Parse(filter, ParameterParsing.Mode.Inclusive, out string where, out var names, out var values, out string sortKey);

            Assert.Equal("custmrName LIKE @custmrName ESCAPE '!' AND Status = @Status AND Date >= @Date AND Country IN (@Country_0, @Country_1)", where);
            Assert.Equal(new[] { "@custmrName", "@Status", "@Date", "@Country_0", "@Country_1" }, names);
            Assert.Equal(new object[] { "%50!%!_!!%", 3, new DateTime(2026, 1, 1), "ES", "MX" }, values);
            // The sort key comes from ID's QueryParameter(true), even though ID is null and adds
            // no condition.
            Assert.Equal("ID", sortKey);

            // In Exclusive mode the Status and Date conditions are left out, while the LIKE and IN
            // conditions stay.
            ParameterParsing.Parse(filter, ParameterParsing.Mode.Exclusive, out where, out names, out _, out _);
            Assert.Equal("custmrName LIKE @custmrName ESCAPE '!' AND Country IN (@Country_0, @Country_1)", where);
        }

        [Fact]
        public void ParseUsesBetweenForTwoEndsAndEqualsForSameEnds()
        {
            string filter = null;
            List<string> names = null;
            List<object> values = null;
            // Null refs start an empty filter. The pair [1, 5] gives BETWEEN with From and To
            // parameters, while [2, 2] has equal ends and collapses to Line = @Line.
            ParameterParsing.SetParameter(ref filter, ref names, ref values, "DocDate", null, QueryOperator.Auto, new[] { 1, 5 });
            ParameterParsing.SetParameter(ref filter, ref names, ref values, "Line", null, QueryOperator.Auto, new[] { 2, 2 });
            Assert.Equal("DocDate BETWEEN @DocDateFrom AND @DocDateTo AND Line = @Line", filter);
            Assert.Equal(new object[] { 1, 5, 2 }, values);
        }

        [Fact]
        public void ObjectSourceControllerLoadsOnePageAndTheTotal()
        {
            // Scalar 5 answers the count query. With PageSize 2, one TOP 2 page ordered by ID is
            // loaded, which gives "2 de 5 elementos.".
            var db = new FakeSqlDataSource { Scalar = 5, Rows = { new() { ["ID"] = 1, ["Name"] = "A" }, new() { ["ID"] = 2, ["Name"] = "B" } } };
            var source = new ObjectSource<Part, int>(db, "SELECT ID, Name FROM Parts");
            var controller = new ObjectSourceController<Part>(source, null, new SqlPaging { PageSize = 2 })
            {
                Filter = "Name LIKE @name",
                ParamNames = new[] { "@name" },
                ParamValues = new object[] { "%a%" },
            };

            Assert.Equal(new[] { "A", "B" }, controller.Data.Select(p => p.Name));
            Assert.Equal("2 de 5 elementos.", controller.StatusText);
            Assert.Equal("SELECT COUNT(*) FROM (SELECT ID, Name FROM Parts WHERE Name LIKE @name) AS C0", db.Calls[0].Query);
            Assert.Equal("SELECT TOP 2 * FROM (SELECT ID, Name FROM Parts WHERE Name LIKE @name) AS P0 ORDER BY ID", db.Calls[1].Query);
            Assert.Equal(new object[] { "%a%" }, db.Calls[1].Values);

            // Indexing by key loads one object with the controller's filter values still bound,
            // and ID 2 added after them.
            _ = source[2];
            Assert.Equal("SELECT ID, Name FROM Parts WHERE ID = @_id_", db.Calls[2].Query);
            Assert.Equal(new object[] { "%a%", 2 }, db.Calls[2].Values);
        }
    }
}
