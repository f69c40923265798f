// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): the routes of the
// library's business objects beside those the app reaches, one family per file.
using Microsoft.AspNetCore.Builder;

namespace ErpService
{
    public partial class BusinessObjects
    {
        public void MapRoutes(WebApplication app)
        {
            MapDocuments(app);
            MapPartners(app);
            MapStock(app);
        }

        partial void MapDocuments(WebApplication app);
        partial void MapPartners(WebApplication app);
        partial void MapStock(WebApplication app);
    }
}
