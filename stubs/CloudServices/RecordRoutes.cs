// Stand-in for the record services of the RentaRo cloud called by 020_RentaRoApi and 028_WelraTorApi
// (MPCrmWeb, MPProductWeb, MPConfigWeb categories, MPPricingWeb, MPCloudWeb, MPAttachmentWeb, MPProjectWeb,
// MPCDEWeb micro-service): records are stored, listed, filtered and deleted in memory. Everything of
// MPLicenseWeb, the CDE licence information and the deployment-by-licence lookup is licence-related and
// always refused.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed partial class StandInServer
    {
        void RegisterRecordRoutes()
        {
            foreach (string csPath in new[]
            {
                "License/Save", "License/Index", "License/GetCount", "License/GenerateLicenseKey", "License/ApplyConfig",
                "LicenseActivation/Save", "LicenseActivation/Index", "LicenseActivation/GetCount", "LicenseAttribute/SetValueByOid",
                "HardwareKey/Save", "HardwareKey/Index", "HardwareKey/GetCount", "HardwareKey/GetMacCount",
                "HardwareKeyActivation/Save", "HardwareKeyActivation/Index", "HardwareKeyActivation/GetCount",
            })
                Route("MPLicenseWeb/" + csPath, Refuse);
            Route("MPCDEWeb/MicroService/LicenseInfo", Refuse);
            Route("MPCloudWeb/Deployment/GetUrl", Refuse);

            // CRM
            Records("MPCrmWeb/Activity/GetActivities", "MPCrmWeb/Activity/SaveActivity", "MPCrmWeb/Activity/Delete", "Activity", "Activities", "Activity");

            // Products and categories
            Records("MPProductWeb/Product/Index", "MPProductWeb/Product/SaveProduct", "MPProductWeb/Product/DeleteProductsByOids", "Product", "Products", "Product");
            Records("MPProductWeb/ProductPersonRow/Index", "MPProductWeb/ProductPersonRow/Save", "MPProductWeb/ProductPersonRow/Delete", "ProductPersonRow", "ProductPersonRows", "ProductPersonRow");
            Records("MPProductWeb/ProductDownloadLink/Index", "MPProductWeb/ProductDownloadLink/Save", "MPProductWeb/ProductDownloadLink/Delete", "ProductDownloadLink", "ProductDownloadLinks", "ProductDownloadLink");
            Records("MPConfigWeb/Category/Categories", "MPConfigWeb/Category/SaveCategory", "MPConfigWeb/Category/DeleteCategories", "Category", "Categories", "Category");
            Route("MPProductWeb/Product/GetProductExt", c => Logged(c, () =>
            {
                JObject cProduct = Store.Get("Product", c.Int("nProductOid"));
                return cProduct == null ? Ok("ProductExtData", null) : Ok("ProductExtData", new JObject { ["ProductOid"] = cProduct["Oid"], ["XData"] = cProduct["XData"] });
            }));
            Route("MPProductWeb/Product/GetDownloadLinksByProductOid", c => Logged(c, () =>
            {
                int nProduct = c.Int("nProductOid");
                var cLinks = Store.All("ProductDownloadLink").Where(l => l.Value<int>("ProductOid") == nProduct)
                    .Select(l => new JObject { ["Oid"] = l["Oid"], ["Link"] = l["Link"], ["StartDate"] = l["Entry"] });
                return Ok("DownloadLinks", cLinks);
            }));

            // Pricing lists: chapters and items of a pricing, kept flat with IDPAR pointing at the parent chapter.
            Route("MPPricingWeb/Pricing/Get", c => Logged(c, () =>
            {
                var cPricings = Store.Find("Pricing", c.Body, out int nTotal);
                return Ok("Pricings", cPricings, "Total", nTotal);
            }));
            Route("MPPricingWeb/Pricing/GetRows", c => Logged(c, () =>
            {
                int nOid = c.Int("Oid");
                var cRows = Chapters(c).Where(r => nOid <= 0 || r.Value<int>("Oid") == nOid).ToList();
                return Ok("Chapters", cRows, "Total", cRows.Count);
            }));
            Route("MPPricingWeb/Pricing/Search", c => Logged(c, () => SearchChapters(c, false)));
            Route("MPPricingWeb/Pricing/SearchVoices", c => Logged(c, () => SearchChapters(c, true)));

            // Cloud: remote access registers the deployment and its cloud.
            Route("MPCloudWeb/Cloud/RemoteAccess", c => Logged(c, () =>
            {
                if (string.IsNullOrEmpty(c.Str("Username")) || !Uri.TryCreate(c.Str("DeploymentUrl"), UriKind.Absolute, out Uri cUrl))
                    return Fail("INVALID_INPUT", "Username and an absolute DeploymentUrl are required.");
                JObject cCloud = Store.Get("Cloud", c.Int("CloudOid"))
                    ?? Store.All("Cloud").FirstOrDefault(x => x.Value<string>("Url") == cUrl.GetLeftPart(UriPartial.Authority))
                    ?? Store.Save("Cloud", new JObject { ["Name"] = cUrl.Host, ["Url"] = cUrl.GetLeftPart(UriPartial.Authority) });
                if (!Store.All("Deployment").Any(d => d.Value<string>("Url") == cUrl.ToString()))
                    Store.Save("Deployment", new JObject { ["Name"] = cUrl.AbsolutePath.Trim('/'), ["Url"] = cUrl.ToString(), ["CloudOid"] = cCloud["Oid"], ["UserOid"] = c.Visitor["Oid"] });
                return Ok("CloudOid", cCloud["Oid"]);
            }));
            Route("MPCloudWeb/Cloud/Index", c => Logged(c, () => Ok("Clouds", Store.Find("Cloud", c.Model("Criteria"), out _))));
            Route("MPCloudWeb/Deployment/Index", c => Logged(c, () => Ok("Deployments", Store.Find("Deployment", c.Model("Criteria"), out _))));

            // Attachments: a presigned URL on this server's file store, then a share URL once the file is there.
            Route("MPAttachmentWeb/Api/PresignedUploadUrlS3", c => Logged(c, () =>
            {
                string csFile = c.Str("csFileName");
                if (string.IsNullOrEmpty(csFile)) return Fail("INVALID_INPUT", "csFileName is required.");
                string csKey = "s3/" + Guid.NewGuid().ToString("N") + "/" + Uri.EscapeDataString(csFile);
                return Ok("Response", new JObject
                {
                    ["FileKey"] = csKey,
                    ["Url"] = BaseUrl + "files/" + csKey,
                    ["ProductCode"] = c.Str("csProductCode"),
                    ["ContentDisposition"] = c.Bool("bContentDisposition") ? "attachment; filename=\"" + csFile + "\"" : null,
                });
            }));
            Route("MPAttachmentWeb/Api/ConfirmUploadS3", c => Logged(c, () =>
            {
                string csKey = c.Str("FileKey");
                if (csKey == null || GetFile(csKey) == null) return Fail("NO_ITEM_FIND", "Nothing was uploaded for this key.");
                int nHours = c.Int("ValidityHours");
                return Ok("Response", new JObject { ["ShareUrl"] = BaseUrl + "files/" + csKey, ["ExpiresAt"] = DateTime.Now.AddHours(nHours > 0 ? nHours : 24) });
            }));

            // Projects
            Route("MPProjectWeb/Project/SaveProject", c => Logged(c, () =>
            {
                JObject cProject = c.Body;
                if (string.IsNullOrEmpty(cProject.Value<string>("Name"))) return Fail("INVALID_INPUT", "A project needs a name.");
                cProject["OwnerOid"] = c.Visitor["Oid"];
                return Ok("Project", Store.Save("Project", cProject));
            }));

            RegisterCdeRoutes();
        }

        /// <summary>Index / save / delete of one kind of record for a signed-in visitor.</summary>
        void Records(string csIndex, string csSave, string csDelete, string csKind, string csListKey, string csItemKey)
        {
            Route(csIndex, c => Logged(c, () =>
            {
                var cRows = Store.Find(csKind, c.Model(), out int nTotal);
                return Ok(csListKey, cRows, "Total", nTotal);
            }));
            Route(csSave, c => Logged(c, () => Ok(csItemKey, Store.Save(csKind, c.Model()))));
            Route(csDelete, c => Logged(c, () =>
            {
                List<int> cOids = c.Oids();
                int nGone = cOids.Count(n => Store.Delete(csKind, n));
                return nGone == 0 ? Fail("NO_ITEM_FIND", "Nothing to delete.") : Ok("Deleted", nGone);
            }));
        }

        static JObject Logged(Call c, Func<JObject> cWork) => c.Visitor == null ? NotLogged() : cWork();

        IEnumerable<JObject> Chapters(Call c)
        {
            int nPricing = c.Int("PricingOid");
            return Store.All("PricingChapter").Where(r => nPricing <= 0 || r.Value<int>("PricingOid") == nPricing);
        }

        /// <summary>Chapters whose code or description holds the text; voices are the leaves (no child chapter).</summary>
        JObject SearchChapters(Call c, bool bVoicesOnly)
        {
            List<JObject> cAll = Chapters(c).ToList();
            string csText = c.Str("Text") ?? string.Empty;
            var cFound = cAll.Where(r => (r.Value<string>("Code") ?? string.Empty).IndexOf(csText, StringComparison.OrdinalIgnoreCase) >= 0
                                      || (r.Value<string>("Description") ?? string.Empty).IndexOf(csText, StringComparison.OrdinalIgnoreCase) >= 0)
                             .Where(r => !bVoicesOnly || !cAll.Any(x => x.Value<int>("IDPAR") == r.Value<int>("Oid")))
                             .ToList();
            return Ok("Chapters", cFound, "Total", cFound.Count);
        }
    }
}
