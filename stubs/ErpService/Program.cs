// Stand-in for the ERP back-end service that BRAVOVO.Client.Http.Sb1Client calls; the real
// service is not part of the project and can't be had. It answers the routes the app reaches with
// XML DataContract bodies, checks Basic authentication against dbo.ServiceUsers, keeps its data in
// PostgreSQL (db/schema.sql) and its files in a folder, and reports failures as the error body
// that DataContractClientBase.ParseErrInfo reads. Settings (appsettings.json, or --ErpService:X=...
// on the command line): Url, ConnectionString, FilesFolder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using BRAVOVO.Client;
using BRAVOVO.Client.DataContracts;
using BRAVOVO.Client.Models;
using BusinessPartner = BRAVOVO.Client.BusinessPartner;
using ContactEmployee = BRAVOVO.Client.ContactEmployee;
using DataAccess;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using TelviTix;
using Sheriff.Client.DataContracts;

namespace ErpService
{
    /// <summary>
    /// Builds an ASP.NET Core app whose single middleware requires Basic authentication on every
    /// path except those in Anonymous, which are compared with their slashes trimmed. That
    /// middleware stores the matched user in HttpContext.Items for the User helper, and turns any
    /// exception, unwrapped from TargetInvocationException, into a 400 XML error body. Request
    /// bodies are read as XML data contracts, and replies are written with a DataContractSerializer
    /// for the static type T, so the scalar routes serialize as object. Authentication compares the
    /// header's hash part as sent with PasswordHash. A reset stores a six-digit code from 100000 to
    /// 999999 and queues an Outbox email, and a change stores the MD5 of the full user name plus
    /// the new password only where that code matches. A user name without a backslash gives a null
    /// company. All routes share one SqlRunner, FileStore, LocalClient, BusinessObjects and
    /// SheriffOperations built at startup.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args) => Create(args).Run();

        static readonly string[] Anonymous = { "test", "inf/databases", "pwd/reset", "pwd/change" };

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var settings = builder.Configuration.GetSection("ErpService");
            builder.WebHost.UseUrls(settings["Url"]);
            var app = builder.Build();

            var runner = new SqlRunner(settings["ConnectionString"], SqlRunner.SchemaText(Path.Combine(AppContext.BaseDirectory, "db")));
            var files = new FileStore(Path.Combine(AppContext.BaseDirectory, settings["FilesFolder"]));
            var client = new LocalClient(runner, files);
            var objects = new BusinessObjects(runner, client);
            var sheriff = new SheriffOperations(runner);

            app.Use(async (context, next) =>
            {
                try
                {
                    if (!Anonymous.Contains(context.Request.Path.Value.Trim('/')))
                    {
                        if (!Authenticate(runner, context))
                        {
                            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                            context.Response.Headers.WWWAuthenticate = "Basic";
                            return;
                        }
                    }
                    await next();
                }
                catch (Exception ex)
                {
                    await Error(context, ex is TargetInvocationException { InnerException: { } inner } ? inner : ex);
                }
            });

            app.MapGet("/test", () => Results.Ok());

            #region Information

            app.MapGet("/inf/databases", context => Reply(context, runner.ReadTable("SELECT [Name] FROM SheriffApp.dbo.Companies ORDER BY [Name]", null, null).Select(row => (string)row["Name"]).ToArray()));
            app.MapGet("/inf/UserData", context => Reply(context, User(context)));
            app.MapGet("/inf/CompanyDB", context => Reply(context, User(context).CompanyDB));
            app.MapGet("/inf/SapUserName", context => Reply(context, (string)context.Items["userName"]));
            app.MapGet("/inf/adm/{field}", (HttpContext context, string field) =>
                Reply(context, runner.ReadScalar($"SELECT {UserFieldStore.Checked(field)} FROM OADM", null, null)?.ToString()));

            #endregion

            #region Passwords

            app.MapPut("/pwd/reset", async context =>
            {
                var data = await Body<PasswordData>(context);
                var (company, userName) = SplitUser(data.UserName);
                var code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
                var email = runner.ReadScalar("SELECT Email FROM SheriffApp.dbo.ServiceUsers WHERE CompanyDB = @company AND UserName = @user",
                    new[] { "@company", "@user" }, new object[] { company, userName }) as string ?? throw new Sb1Exception("No existe el usuario.", -2028);
                runner.Execute("UPDATE SheriffApp.dbo.ServiceUsers SET VeriCode = @code WHERE CompanyDB = @company AND UserName = @user; " +
                    "INSERT INTO SheriffApp.dbo.Outbox (Recipient, Subject, Body) VALUES (@email, 'Restablecer contraseña', 'Código de verificación: ' + @code)",
                    new[] { "@code", "@company", "@user", "@email" }, new object[] { code, company, userName, email }, 30);
            });
            app.MapPut("/pwd/change", async context =>
            {
                var data = await Body<PasswordData>(context);
                var (company, userName) = SplitUser(data.UserName);
                if (string.IsNullOrEmpty(data.VeriCode) || string.IsNullOrEmpty(data.NewPassword) ||
                    0 == runner.Execute("UPDATE SheriffApp.dbo.ServiceUsers SET PasswordHash = @hash, VeriCode = NULL WHERE CompanyDB = @company AND UserName = @user AND VeriCode = @code",
                        new[] { "@hash", "@company", "@user", "@code" }, new object[] { (data.UserName + data.NewPassword).ToBytes().ToMD5Hash(), company, userName, data.VeriCode }, 30))
                    throw new Sb1Exception("El código de verificación no es válido.", -1);
            });

            #endregion

            #region SQL

            // "sql" and "sap" run on the same database here.
            foreach (var prefix in new[] { "/sql", "/sap" })
            {
                app.MapPost(prefix, async context => { var q = await Body<QueryInfo>(context); await Reply(context, runner.ReadTable(q.Query, q.ParamNames, q.ParamValues)); });
                app.MapPost(prefix + "/row", async context => { var q = await Body<QueryInfo>(context); await Reply(context, runner.ReadRow(q.Query, q.ParamNames, q.ParamValues)); });
                app.MapPost(prefix + "/scalar", async context => { var q = await Body<QueryInfo>(context); await Reply<object>(context, runner.ReadScalar(q.Query, q.ParamNames, q.ParamValues)); });
            }
            app.MapPost("/sql/all", async context => { var q = await Body<QueryInfo>(context); await Reply(context, runner.ReadAll(q.Query, q.ParamNames, q.ParamValues)); });
            app.MapPost("/sql/script", async (HttpContext context, int? timeOut) =>
            {
                var q = await Body<QueryInfo>(context);
                await Reply(context, runner.Execute(q.Query, q.ParamNames, q.ParamValues, timeOut ?? 30));
            });

            #endregion

            #region User fields, files and attachments

            app.MapGet("/ufs/{table}", (HttpContext context, string table) => Reply(context, client.UFsGet(table)));
            app.MapPost("/ufs", async context => { var q = await Body<QueryInfo>(context); await Reply(context, client.UFDataRead(q.Query, q.ParamNames, q.ParamValues)); });
            app.MapGet("/fso", async (HttpContext context, string filePath) =>
            {
                using var stream = files.Download(filePath);
                context.Response.ContentType = "application/octet-stream";
                await stream.CopyToAsync(context.Response.Body);
            });
            app.MapPost("/fso", async (HttpContext context, string filePath, bool? overwrite) =>
            {
                var body = new MemoryStream();
                await context.Request.Body.CopyToAsync(body);
                body.Position = 0;
                files.Upload(body, filePath, overwrite ?? true);
            });
            app.MapGet("/atc/{absEntry:int}", (HttpContext context, int absEntry) => Reply(context, client.AtcGet(absEntry)));

            #endregion

            #region Business objects

            app.MapGet("/clg/{activityCode:int}", (HttpContext context, int activityCode) => Reply(context, objects.GetActivity(activityCode)));
            app.MapPost("/clg", async context => await Reply(context, objects.AddActivity(await Body<Contact>(context))));
            app.MapPut("/clg", async context => objects.UpdateActivity(await Body<Contact>(context)));
            app.MapDelete("/clg/{activityCode:int}", (int activityCode) => objects.DeleteActivity(activityCode));
            app.MapGet("/scl/{callID:int}", (HttpContext context, int callID) => Reply(context, objects.GetServiceCall(callID)));
            app.MapPut("/scl", async context => objects.UpdateServiceCall(await Body<ServiceCall>(context)));
            app.MapPost("/cpr", async context => await Reply(context, objects.AddContact(await Body<ContactEmployee>(context))));
            app.MapPut("/cpr", async context => objects.UpdateContact(await Body<ContactEmployee>(context)));
            app.MapPut("/bob", async context => await Reply(context, objects.UpdateRow(await Body<BobDataRow>(context))));

            #endregion

            objects.MapRoutes(app);

            #region Sheriff operations

            app.MapGet("/shf/orden/{activityCode:int}/pdf", async (HttpContext context, int activityCode, bool showEmployeeSignature) =>
            {
                context.Response.ContentType = "application/pdf";
                await context.Response.Body.WriteAsync(ServiceOrderRenderer.Pdf(sheriff.ServiceOrder(User(context), activityCode, showEmployeeSignature)));
            });
            app.MapGet("/shf/orden/{activityCode:int}/img", async (HttpContext context, int activityCode) =>
            {
                context.Response.ContentType = "image/png";
                await context.Response.Body.WriteAsync(ServiceOrderRenderer.Png(sheriff.ServiceOrder(User(context), activityCode, true)));
            });
            app.MapPut("/shf/notification", async context => sheriff.RegisterForNotification(User(context), await Body<NotificationRegistration>(context)));
            app.MapPut("/shf/online", async context => await Reply(context, sheriff.ToogleOnlineStatus(User(context), await Body<GeoLocation>(context))));
            app.MapPut("/shf/activity/start", async context => sheriff.StartActivity(User(context), await Body<ActivityStart>(context)));
            app.MapPut("/shf/activity/end", async context => sheriff.EndActivity(User(context), await Body<ActivityEnd>(context)));
            app.MapPost("/shf/schedule/space", async context => await Reply(context, sheriff.SchAvailableSpace(User(context), await Body<SpaceRequest>(context))));
            app.MapPut("/shf/schedule", async context => sheriff.Schedule(User(context), await Body<ActivitySchedule>(context)));
            app.MapPost("/shf/schedule/activity", async context => await Reply(context, sheriff.CreateActivity(User(context), await Body<ActivitySchedule>(context))));
            app.MapPost("/shf/schedule/auto", async context => await Reply(context, sheriff.AutoSchedule(User(context), await Body<ActivitySchedule>(context))));
            app.MapPost("/shf/schedule/partner", async context => await Reply(context, sheriff.AddRelatedActivity(User(context), await Body<ActivitySchedule>(context))));
            app.MapPut("/shf/orden/sign", async context => sheriff.SignOrdenDeServicio(User(context), await Body<OrderSignature>(context)));
            app.MapPost("/shf/orden/email", async context => sheriff.SendEmail(User(context), await Body<OrderEmail>(context)));
            app.MapPost("/shf/call", async context => await Reply(context, sheriff.CreateCall(User(context), await Body<CallRequest>(context))));
            app.MapPut("/shf/call/close", async context => sheriff.CloseCall(User(context), await Body<CallClose>(context)));
            app.MapPost("/shf/regrequest", async context => await Reply(context, sheriff.RegRequestAdd(User(context), await Body<Sheriff.Data.RegRequest>(context))));
            app.MapPut("/shf/regrequest", async context => sheriff.RegRequestUpdate(User(context), await Body<Sheriff.Data.RegRequest>(context)));
            app.MapPut("/shf/regrequest/approve", async context => sheriff.RegRequestApprove(User(context), await Body<Sheriff.Data.RegRequest>(context)));

            #endregion

            return app;
        }

        static (string Company, string User) SplitUser(string userName)
        {
            int slash = userName?.IndexOf('\\') ?? -1;
            return slash < 0 ? (null, userName) : (userName.Substring(0, slash), userName.Substring(slash + 1));
        }

        /// <summary>
        /// Checks the Basic header "company\user:hash", where hash is the MD5 the client makes of
        /// company\user and the password, against dbo.ServiceUsers and keeps the user found.
        /// </summary>
        static bool Authenticate(SqlRunner runner, HttpContext context)
        {
            var header = context.Request.Headers.Authorization.ToString();
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return false;
            var credentials = Encoding.ASCII.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            int colon = credentials.IndexOf(':');
            if (colon < 0)
                return false;
            var (company, userName) = SplitUser(credentials.Substring(0, colon));
            var row = runner.ReadRow("SELECT UserID, CompanyDB, Role, [Name], Email, MobilePhone, OtherPhone FROM SheriffApp.dbo.ServiceUsers WHERE CompanyDB = @company AND UserName = @user AND PasswordHash = @hash",
                new[] { "@company", "@user", "@hash" }, new object[] { company, userName, credentials.Substring(colon + 1) });
            if (row == null)
                return false;
            context.Items["userName"] = userName;
            context.Items["user"] = new UserInfo
            {
                Id = (int)row["UserID"], CompanyDB = (string)row["CompanyDB"], Role = (string)row["Role"], Name = (string)row["Name"],
                Email = (string)row["Email"], MobilePhone = (string)row["MobilePhone"], OtherPhone = (string)row["OtherPhone"],
            };
            return true;
        }

        static UserInfo User(HttpContext context) => (UserInfo)context.Items["user"];

        internal static async Task<T> Body<T>(HttpContext context)
        {
            var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            body.Position = 0;
            return DataContractSerialization.Deserialize<T>(body, DataFormat.Xml);
        }

        internal static async Task Reply<T>(HttpContext context, T value)
        {
            var body = new MemoryStream();
            new DataContractSerializer(typeof(T)).WriteObject(body, value);
            context.Response.ContentType = "application/xml";
            await context.Response.Body.WriteAsync(body.ToArray());
        }

        /// <summary>
        /// The error body the client turns back into the exception: an Sb1Exception travels whole
        /// in Sb1Fault.
        /// </summary>
        static async Task Error(HttpContext context, Exception ex)
        {
            var error = new Sb1ExceptionResponse
            {
                Message = "Error",
                ExceptionMessage = ex.Message,
                ExceptionType = ex.GetType().FullName,
                Sb1Fault = ex is Sb1Exception fault
                    ? new Sb1Fault { ObjectType = fault.ObjectType, ObjectKey = fault.ObjectKey?.ToString(), TransType = fault.TransType, Message = fault.Message, ErrorCode = fault.ErrorCode }
                    : null,
            };
            var body = new MemoryStream();
            new XmlSerializer(typeof(Sb1ExceptionResponse)).Serialize(body, error);
            context.Response.StatusCode = StatusCodes.Status400BadRequest;
            context.Response.ContentType = "application/xml";
            await context.Response.Body.WriteAsync(body.ToArray());
        }
    }
}
