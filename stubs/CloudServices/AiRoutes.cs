// Stand-in for the AI services called by 025_AiApi (Ai/*, AiInteractiveChat/*) and the ProDoc chat
// service called by 028_WelraTorApi (MPProDocWeb/*). No AI model can be had here: the answers are
// worked out plainly from what is sent (images are stored and measured, documents are assembled from
// the prompt, messages, media and context and rendered as HTML; text is returned as sent). Billing
// always answers unpaid: no licence, expired, no credits.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed partial class StandInServer
    {
        const string VERSION = "CloudServices stand-in 1.0";
        static readonly string[] OUTPUT_FORMATS = { "Pdf", "Docx", "WebSite" };

        readonly ConcurrentDictionary<string, JObject> m_cChats = new ConcurrentDictionary<string, JObject>();

        void RegisterAiRoutes()
        {
            Route("Ai/Login", c =>
            {
                string csUser = c.Str("Username");
                if (string.IsNullOrEmpty(csUser) || !m_cUsers.TryGetValue(csUser, out string csKnown) || csKnown != c.Str("Password"))
                    return Fail("INVALID_LOGIN", "Wrong username or password.");
                JObject cVisitor = VisitorFor(csUser, VISITOR_USER, null);
                string csJwt = MakeJwt(new JObject { ["sub"] = cVisitor["Oid"], ["typ"] = VISITOR_USER, ["jti"] = Guid.NewGuid().ToString(), ["exp"] = DateTimeOffset.UtcNow.AddHours(24).ToUnixTimeSeconds() });
                return Ok("VisitorOid", cVisitor["Oid"], "Name", cVisitor["Name"], "Surname", cVisitor["Surname"], "Email", cVisitor["Email"], "JWTToken", csJwt);
            });
            Route("Ai/License", c => Logged(c, () => Ok(
                "HasLicense", false, "IsExpire", true, "IsExpiring", false, "ExpirationDate", DateTime.Today,
                "CreditsTotal", 0, "CreditsUsage", 0, "CreditsFree", 0, "OwnerOid", c.Visitor["Oid"],
                "BuyUrl", BaseUrl + "buy", "RenewUrl", BaseUrl + "renew", "InfoUrl", BaseUrl + "info", "DemoUrl", BaseUrl + "demo")));
            Route("Ai/Version", c => Logged(c, () => Ok("Version", VERSION)));
            Route("Ai/Image/Edit", c => Logged(c, () => EditImage(c, c.Str("ImageBase64"), c.Str("ImageUrl"), c.Str("Extension"))));
            Route("Ai/Image/EditV2", c => Logged(c, () =>
            {
                JObject cImage = c.Arg("Image") as JObject ?? new JObject();
                bool bBase64 = cImage.Value<int>("MediaSourceType") == 1;
                string csContent = cImage.Value<string>("Content");
                return EditImage(c, bBase64 ? csContent : null, bBase64 ? null : csContent, ExtensionOf(cImage.Value<string>("ContentType")));
            }));
            Route("Ai/Translate/Text", c => Logged(c, () =>
            {
                // No translator here: the text comes back as sent, with the languages asked for.
                string csText = c.Str("Text");
                if (string.IsNullOrEmpty(csText)) return Fail("INVALID_INPUT", "No text to translate.");
                return Ok("InputText", csText, "OutputText", csText, "InputLang", c.Str("LangInput"), "OutputLang", c.Str("LangOutput"));
            }));
            Route("Ai/Chat/SendMessage", c => Logged(c, () =>
            {
                string csMessage = c.Str("Message");
                if (string.IsNullOrEmpty(csMessage)) return Fail("INVALID_INPUT", "Empty message.");
                var cRules = (c.Arg("InstructionForOutput") as JArray)?.Select(t => (string)t).ToList() ?? new List<string>();
                string csOut = cRules.Count == 0 ? csMessage : csMessage + "\n(" + string.Join("; ", cRules) + ")";
                return Ok("MessageInput", csMessage, "MessageOutput", csOut, "LangOutput", c.Str("OutputLang"),
                          "TokenInput", Words(csMessage), "TokenOutput", Words(csOut));
            }));

            Route("AiInteractiveChat/Start", c => Logged(c, () =>
            {
                string csPrompt = c.Str("Prompt");
                if (string.IsNullOrEmpty(csPrompt)) return Fail("INVALID_INPUT", "A prompt is required.");
                string csChat = c.Str("ChatIdentifier");
                if (string.IsNullOrEmpty(csChat)) csChat = Guid.NewGuid().ToString("N");
                var cContext = new[] { "GeneralContext", "ChatContext", "ProjectContext" }
                    .SelectMany(k => (c.Body[k] as JArray) ?? new JArray()).OfType<JObject>().ToList();
                JArray cMedia = c.Body["Media"] as JArray ?? new JArray();
                var cDoc = new StringBuilder("# " + (c.Str("ChatName") is string csName && csName.Length > 0 ? csName : csPrompt) + "\n\n" + csPrompt + "\n");
                foreach (JObject cCtx in cContext) cDoc.Append("\n## " + cCtx.Value<string>("Name") + "\n" + ContextText(cCtx) + "\n");
                AppendMedia(cDoc, cMedia);
                return Ok("ChatId", csChat, "Step", Step(1, csPrompt, cMedia, cContext.Select(x => x.Value<string>("Name")), cDoc.ToString()));
            }));
            Route("AiInteractiveChat/Send", c => Logged(c, () =>
            {
                JObject cLast = LastStep(c, out string csChat);
                if (cLast == null) return Fail("NO_ITEM_FIND", "The history has no step to continue from.");
                string csMessage = c.Str("Message");
                if (string.IsNullOrEmpty(csMessage)) return Fail("INVALID_INPUT", "Empty message.");
                JArray cMedia = c.Body["Media"] as JArray ?? new JArray();
                var cDoc = new StringBuilder(cLast.Value<string>("Document") + "\n\n" + csMessage + "\n");
                AppendMedia(cDoc, cMedia);
                return Ok("ChatId", csChat, "Step", Step(cLast.Value<int>("Version") + 1, csMessage, cMedia, cLast["Context"].Select(t => (string)t), cDoc.ToString()));
            }));
            Route("AiInteractiveChat/Revert", c => Logged(c, () =>
            {
                JObject cStep = StepOf(c, c.Int("Version"), out string csChat);
                return cStep == null ? Fail("NO_ITEM_FIND", $"No version {c.Int("Version")} in the history.") : Ok("ChatId", csChat, "Step", cStep);
            }));
            Route("AiInteractiveChat/Render", c => Logged(c, () => Render(c, false)));
            Route("AiInteractiveChat/RenderBeta", c => Logged(c, () => Render(c, true)));
            Route("AiInteractiveChat/Agent", c => Logged(c, () =>
            {
                var cPrompts = (c.Body["Prompt"] as JArray ?? new JArray()).Select(t => (string)t).Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
                var cMedia = (c.Body["Media"] as JArray ?? new JArray()).OfType<JObject>().Select(m => new JObject
                {
                    ["Identifier"] = m["Identifier"],
                    ["MediaType"] = m["MediaType"],
                    ["Description"] = m["Description"],
                });
                var cSuggestions = (c.Body["GeneralContext"] as JArray ?? new JArray()).OfType<JObject>().Select(x => new JObject
                {
                    ["Title"] = x["Name"],
                    ["Prompt"] = "Use " + x.Value<string>("Name"),
                });
                var cWarnings = new JArray();
                if (cPrompts.Count == 0) cWarnings.Add("No prompt was given.");
                return Ok("Summary", string.Join(" ", cPrompts), "Media", cMedia, "Suggestions", cSuggestions, "Warnings", cWarnings, "CostUsd", 0);
            }));

            // ProDoc chat sessions (028): a chat holds the media of its document, shown as an HTML page.
            Route("MPProDocWeb/AiSessionChat/Init", c => Logged(c, () =>
            {
                string csId = Guid.NewGuid().ToString("N");
                string csName = c.Str("ChatName");
                var cChat = new JObject
                {
                    ["Oid"] = 0,
                    ["Identifier"] = csId,
                    ["Name"] = string.IsNullOrEmpty(csName) ? c.Str("Prompt") : csName,
                    ["ProjectOid"] = c.Int("ProjectIdentifier"),
                };
                cChat = Store.Save("Chat", cChat);
                return Ok("Chat", ShowChat(cChat, c.Body["Media"] as JArray ?? new JArray()));
            }));
            Route("MPProDocWeb/AiSessionChat/SaveDataSet", c => Logged(c, () =>
            {
                string csId = c.Str("ChatId");
                JObject cChat = Store.All("Chat").FirstOrDefault(x => x.Value<string>("Identifier") == csId);
                if (cChat == null) return Fail("NO_ITEM_FIND", "No such chat.");
                return Ok("Chat", ShowChat(cChat, c.Body["Media"] as JArray ?? new JArray()));
            }));
            Route("MPProDocWeb/AiSessionChat/Agent", c => Logged(c, () =>
            {
                string csId = c.Str("nChatIdentifier");
                JObject cChat = Store.All("Chat").FirstOrDefault(x => x.Value<string>("Identifier") == csId);
                if (cChat == null) return Fail("NO_ITEM_FIND", "No such chat.");
                JArray cMedia = m_cChats.TryGetValue(csId, out JObject cState) ? (JArray)cState["Media"] : new JArray();
                return Ok("Message", new JObject
                {
                    ["ChatOid"] = cChat["Oid"],
                    ["ChatIdentifier"] = csId,
                    ["Title"] = cChat["Name"],
                    ["Message"] = $"The document holds {cMedia.Count} media item(s).",
                    ["Entry"] = DateTime.Now,
                });
            }));
            Route("MPProDocWeb/Chat/Delete", c => Logged(c, () =>
            {
                JObject cChat = Store.Get("Chat", c.Int("nChatOid"));
                if (cChat == null) return Fail("NO_ITEM_FIND", "No such chat.");
                Store.Delete("Chat", cChat.Value<int>("Oid"));
                m_cChats.TryRemove(cChat.Value<string>("Identifier"), out _);
                return Ok();
            }));
        }

        static int Words(string cs) => cs.Split(new[] { ' ', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries).Length;

        static string ExtensionOf(string csContentType) =>
            string.IsNullOrEmpty(csContentType) || !csContentType.Contains("/") ? string.Empty : csContentType.Substring(csContentType.IndexOf('/') + 1);

        /// <summary>Stores the image (base64, or a URL of this server's file store) and measures it.</summary>
        JObject EditImage(Call c, string csBase64, string csUrl, string csExtension)
        {
            byte[] cImage = null;
            if (!string.IsNullOrEmpty(csBase64)) cImage = Convert.FromBase64String(csBase64);
            else if (!string.IsNullOrEmpty(csUrl) && csUrl.StartsWith(BaseUrl + "files/", StringComparison.OrdinalIgnoreCase))
                cImage = GetFile(csUrl.Substring(BaseUrl.Length + 6));
            if (cImage == null || cImage.Length == 0) return Fail("INVALID_INPUT", "No image to edit.");
            int[] cSize = ImageSize(cImage);
            if (cSize == null) return Fail("INVALID_INPUT", "The image is not PNG, JPEG or GIF.");
            string csExt = string.IsNullOrEmpty(csExtension) ? (cImage[0] == 0x89 ? "png" : cImage[0] == 0xFF ? "jpg" : "gif") : csExtension.TrimStart('.');
            string csName = Guid.NewGuid().ToString("N") + "." + csExt;
            return Ok("ImageUrl", PutFile("ai/" + csName, cImage), "Name", csName, "Extension", csExt, "Size", cImage.LongLength,
                      "AiResolutionImageResult", new JObject { ["Width"] = cSize[0], ["Height"] = cSize[1] },
                      "Prompt", c.Str("Prompt"), "InstructionForContext", c.Arg("InstructionForContext") ?? new JArray(),
                      "InstructionForOutput", c.Arg("InstructionForOutput") ?? new JArray(), "Provider", c.Int("Provider"));
        }

        /// <summary>Width and height from a PNG, GIF or JPEG header; null for anything else.</summary>
        static int[] ImageSize(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return new[] { b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
                return new[] { b[6] | b[7] << 8, b[8] | b[9] << 8 };
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                for (int i = 2; i + 9 < b.Length;)
                {
                    if (b[i] != 0xFF) return null;
                    byte nMarker = b[i + 1];
                    int nLen = b[i + 2] << 8 | b[i + 3];
                    if (nMarker >= 0xC0 && nMarker <= 0xCF && nMarker != 0xC4 && nMarker != 0xC8 && nMarker != 0xCC)
                        return new[] { b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6] };
                    i += 2 + nLen;
                }
            }
            return null;
        }

        static string ContextText(JObject cCtx)
        {
            string csContent = cCtx.Value<string>("Content") ?? string.Empty;
            // Context source: 0 text, 1 URL, 2 base64 (025's eAiContextSourceType).
            return cCtx.Value<int>("SourceType") == 2 ? Encoding.UTF8.GetString(Convert.FromBase64String(csContent)) : csContent;
        }

        static void AppendMedia(StringBuilder cDoc, JArray cMedia)
        {
            foreach (JObject cItem in cMedia.OfType<JObject>())
                cDoc.Append("\n- " + (cItem.Value<string>("Description") ?? cItem.Value<string>("Identifier")) + (cItem.Value<int>("MediaSourceType") == 0 ? " (" + cItem.Value<string>("Content") + ")" : string.Empty));
        }

        static JObject Step(int nVersion, string csMessage, JArray cMedia, IEnumerable<string> cContext, string csDocument) => new JObject
        {
            ["Version"] = nVersion,
            ["At"] = DateTimeOffset.Now,
            ["UserMessage"] = csMessage,
            ["Reply"] = $"Version {nVersion} of the document is ready ({Words(csDocument)} words).",
            ["Media"] = cMedia,
            ["Context"] = new JArray(cContext),
            ["Document"] = csDocument,
            ["Layout"] = string.Empty,
        };

        JObject LastStep(Call c, out string csChat)
        {
            csChat = c.Str("ChatId");
            return ((c.Arg("Steps") as JArray) ?? new JArray()).OfType<JObject>().OrderBy(s => s.Value<int>("Version")).LastOrDefault();
        }

        JObject StepOf(Call c, int nVersion, out string csChat)
        {
            csChat = c.Str("ChatId");
            return ((c.Arg("Steps") as JArray) ?? new JArray()).OfType<JObject>().FirstOrDefault(s => s.Value<int>("Version") == nVersion);
        }

        /// <summary>Renders a version of the document (the latest when none is asked) as an HTML page.</summary>
        JObject Render(Call c, bool bComputeLayout)
        {
            JToken cVersion = c.Body["Version"];
            JObject cStep = cVersion == null || cVersion.Type == JTokenType.Null ? LastStep(c, out string csChat) : StepOf(c, (int)cVersion, out csChat);
            if (cStep == null) return Fail("NO_ITEM_FIND", "No such version in the history.");
            string csHtml = "<html><body><pre>" + WebUtility.HtmlEncode(cStep.Value<string>("Document")) + "</pre></body></html>";
            byte[] cData = Encoding.UTF8.GetBytes(csHtml);
            int nFormat = c.Int("Format");
            string csName = (string.IsNullOrEmpty(csChat) ? "document" : csChat) + "-v" + cStep.Value<int>("Version") + ".html";
            return Ok("DocumentUrl", PutFile("ai/" + csName, cData), "Name", csName, "Extension", "html", "DocumentContent", cData,
                      "Size", cData.LongLength, "Version", cStep["Version"], "Layout", bComputeLayout ? "single-column" : cStep.Value<string>("Layout"),
                      "LayoutComputed", bComputeLayout, "Warnings", nFormat == 2 ? new JArray() : new JArray("Rendered as HTML, not " + OUTPUT_FORMATS[Math.Max(0, Math.Min(2, nFormat))] + "."),
                      "ContextChanges", new JArray(), "ContextChanged", false, "CostUsd", 0);
        }

        /// <summary>Writes the chat's page from its media and gives the chat its ShowUrl.</summary>
        JObject ShowChat(JObject cChat, JArray cMedia)
        {
            string csId = cChat.Value<string>("Identifier");
            m_cChats[csId] = new JObject { ["Media"] = cMedia };
            var cDoc = new StringBuilder("<html><body><h1>" + WebUtility.HtmlEncode(cChat.Value<string>("Name")) + "</h1><ul>");
            foreach (JObject cItem in cMedia.OfType<JObject>())
                cDoc.Append("<li><a href=\"" + WebUtility.HtmlEncode(cItem.Value<string>("Content")) + "\">" + WebUtility.HtmlEncode(cItem.Value<string>("Description")) + "</a></li>");
            cDoc.Append("</ul></body></html>");
            cChat["ShowUrl"] = PutFile("prodoc/" + csId + ".html", Encoding.UTF8.GetBytes(cDoc.ToString()));
            return Store.Save("Chat", cChat);
        }
    }
}
