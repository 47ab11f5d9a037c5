// Stand-in for the game's own game server (it is not here and is not rebuilt). A plain console
// program: HttpListener on 127.0.0.1, answers every command the client sends through
// WebServerInfo.MakeRequestString ("/?&PRG=<cmd>&...&DATA=<base64 ASCII JSON>", GET, or POST with
// a url-encoded form for G2 and P3) with JSON shaped as the client parses it, and serves the save
// blobs it hands out at /blob/<guid>/<n>. State lives in memory, or in one JSON file (--data).
//   dotnet run --project stubs/GameServer -- --port 5080 [--data file.json]
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

int iPort = 5080;
string strDataPath = null;
for (int i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--port") iPort = int.Parse(args[++i]);
    else if (args[i] == "--data") strDataPath = args[++i];
}
new CrossShockServer(iPort).Start();
new GameServer(iPort, strDataPath).Run();

// Everything the server keeps; written as a whole to the --data file after each command.
class ServerState
{
    public Dictionary<string, Account> Accounts { get; set; } = new();
    public Dictionary<string, string> Logins { get; set; } = new();     // "G<id>"/"F<id>"/"K<id>" -> GUID
    public Dictionary<string, long> KakaoIds { get; set; } = new();     // Kakao access token -> Kakao user ID
    public Dictionary<string, string> Blobs { get; set; } = new();      // "<guid>/<n>" -> SAVEFILE text
    public int NextAccount { get; set; } = 1;
    public int NextMail { get; set; } = 1;
    public long NextKakao { get; set; } = 1001;
}

class Account
{
    public int Number { get; set; }
    public string Guid { get; set; }
    public string Token { get; set; }
    public string Nick { get; set; } = "NoName";
    public JsonObject Game { get; set; }
    public JsonObject Items { get; set; }
    public DateTime LastSave { get; set; }
    public List<SaveEntry> Saves { get; set; } = new();     // oldest first; the last one is current
    public List<Mail> Mail { get; set; } = new();
    public HashSet<string> Used { get; set; } = new();      // coupons, beginner gift, notice presents, gifts sent
    public Dictionary<string, string> Orders { get; set; } = new();    // P2 "PID" -> product; P3 "PID/orderId" -> product; P4 removes it
    public int Deny { get; set; }                           // KH setting; 1 (BLOCK) refuses gifts and invites
    public int NextSave { get; set; } = 1;
    public string Udid { get; set; }                        // the device (UDID) of the last G2
}

class SaveEntry
{
    public int N { get; set; }
    public DateTime Time { get; set; }
    public JsonObject Game { get; set; }
    public JsonObject Items { get; set; }
}

class Mail
{
    public int Id { get; set; }
    public DateTime Date { get; set; }
    public string Text { get; set; }
    public JsonObject Attach { get; set; }
    public bool Read { get; set; }      // READ 1: the attachment was received
}

public class GameServer
{
    const int SAVE_KEEP = 10, MAIL_PER_PAGE = 2, RANK_LIST = 50, FRIENDS_PER_PAGE = 50;   // two mails a page: a few mails already page

    // code -> (valid, reward); the codes of the game's CouponData work once per account, OLDCOUPON is expired.
    static readonly Dictionary<string, (bool bValid, string strAttach)> s_aCoupon = new()
    {
        ["WELCOME"] = (true, "{\"HEART\":10}"),
        ["THANKYOU"] = (true, "{\"HEART\":20}"),
        ["OLDCOUPON"] = (false, "{}"),
    };
    static readonly string[][] s_aNotice =
    {
        new[] { "1", "2026-01-01 00:00:00", "Welcome", "Welcome to the game. Have fun!", "" },
        new[] { "2", "2026-01-02 00:00:00", "Event", "A small present for every player.", "Get 10 hearts" },
    };
    const string NOTICE_PRESENT = "{\"HEART\":10}";
    // PRODUCT_CODE, PRICE, SHOP, TID, contents[, LIMIT]: product ids of the game's own store assets
    // (AppCash.cs), TIDs of its ShopData, PackageData, GiftIconShopData and RaidShopData rows.
    static readonly string[][] s_aProduct =
    {
        new[] { "150heart", "1100", "S1", "101", "{\"HEART\":150}" },
        new[] { "900heart", "5500", "S1", "102", "{\"HEART\":950}" },
        new[] { "package01", "3300", "P1", "301", "{\"HEART\":100,\"GIFTCON\":10,\"BUFF\":3600}" },
        new[] { "package02", "11000", "P1", "302", "{\"HEART\":300,\"GIFTCON\":30}", "M1" },
        new[] { "giftcon1", "1100", "G1", "201", "{\"GIFTCON\":10}" },
        new[] { "giftcon2", "3300", "G1", "202", "{\"GIFTCON\":30,\"HEART\":10}" },
        new[] { "raidpack01", "1100", "R1", "401", "{\"KEY\":5}" },
        new[] { "raidpack02", "3300", "R1", "402", "{\"KEY\":15}" },
        new[] { "raidpack04", "1100", "R2", "404", "{\"R\":10}" },
    };
    static readonly string[] s_aRankKey = { "MAX_FLOOR", "MAX_LEVEL", "CLASS", "SEASON" };
    static readonly string[] s_aInvitee = { "Alice", "Bob" };   // Kakao friends who do not play the game yet
    static readonly JsonSerializerOptions s_Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    int m_iPort;
    string m_strDataPath;
    ServerState m_State = new();

    public GameServer(int iPort, string strDataPath)
    {
        m_iPort = iPort;
        m_strDataPath = strDataPath;
        if (strDataPath != null && File.Exists(strDataPath))
            m_State = JsonSerializer.Deserialize<ServerState>(File.ReadAllText(strDataPath), s_Json);
    }

    public void Run()
    {
        HttpListener lpListener = new HttpListener();
        lpListener.Prefixes.Add($"http://127.0.0.1:{m_iPort}/");
        lpListener.Prefixes.Add($"http://localhost:{m_iPort}/");
        lpListener.Start();
        Console.WriteLine($"Game server stand-in on http://127.0.0.1:{m_iPort}/ ({m_strDataPath ?? "in memory"})");
        while (true)
        {
            HttpListenerContext lpCtx = lpListener.GetContext();
            int iStatus = 200;
            string strType = "application/json; charset=utf-8", strBody;
            try
            {
                strBody = Handle(lpCtx.Request, ref iStatus, ref strType);
            }
            catch (Exception e)
            {
                Console.WriteLine("  error: " + e.Message);
                strBody = "{\"RESULT\":2001}";
            }
            byte[] aBuf = Encoding.UTF8.GetBytes(strBody);
            lpCtx.Response.StatusCode = iStatus;
            lpCtx.Response.ContentType = strType;
            lpCtx.Response.ContentLength64 = aBuf.Length;
            lpCtx.Response.OutputStream.Write(aBuf);
            lpCtx.Response.Close();
        }
    }

    string Handle(HttpListenerRequest lpReq, ref int iStatus, ref string strType)
    {
        // The client appends every value raw (no URL encoding): split the raw query by hand so
        // that the '+' of Base64 stays a '+'.
        string strRaw = lpReq.RawUrl ?? "/";
        int iQ = strRaw.IndexOf('?');
        string strPath = iQ < 0 ? strRaw : strRaw[..iQ];
        if (strPath.StartsWith("/blob/"))
        {
            strType = "text/plain; charset=utf-8";
            if (m_State.Blobs.TryGetValue(strPath[6..], out string strBlob)) return strBlob;
            iStatus = 404;
            return "";
        }
        Dictionary<string, string> aQuery = SplitPairs(iQ < 0 ? "" : strRaw[(iQ + 1)..], false);
        // WWWForm posts are url-encoded: here '+' and %XX are decoded as usual.
        Dictionary<string, string> aForm = new();
        if (lpReq.HasEntityBody)
            using (StreamReader lpReader = new StreamReader(lpReq.InputStream, Encoding.UTF8))
                aForm = SplitPairs(lpReader.ReadToEnd(), true);

        string strCmd = aQuery.GetValueOrDefault("PRG", "");
        JsonObject lpData = DecodeData(aQuery.GetValueOrDefault("DATA"));
        JsonObject lpReply = Dispatch(strCmd, aQuery, lpData, aForm);
        Console.WriteLine($"{strCmd} {aQuery.GetValueOrDefault("GUID") ?? ""} -> {lpReply["RESULT"]}");
        if (m_strDataPath != null)
        {
            File.WriteAllText(m_strDataPath + ".tmp", JsonSerializer.Serialize(m_State, s_Json));
            File.Move(m_strDataPath + ".tmp", m_strDataPath, true);
        }
        return lpReply.ToJsonString(s_Json);
    }

    internal static Dictionary<string, string> SplitPairs(string strText, bool bDecode)
    {
        Dictionary<string, string> aResult = new();
        foreach (string strPair in strText.Split('&'))
        {
            if (strPair.Length == 0) continue;
            int iEq = strPair.IndexOf('=');
            string strKey = iEq < 0 ? strPair : strPair[..iEq];
            string strValue = iEq < 0 ? "" : strPair[(iEq + 1)..];
            if (bDecode)
            {
                strKey = WebUtility.UrlDecode(strKey);
                strValue = WebUtility.UrlDecode(strValue);
            }
            aResult[strKey] = strValue;
        }
        return aResult;
    }

    // DATA = Base64 of the ASCII text of a JSON object.
    static JsonObject DecodeData(string strBase64)
    {
        if (string.IsNullOrEmpty(strBase64)) return new JsonObject();
        try
        {
            string strJson = Encoding.ASCII.GetString(Convert.FromBase64String(strBase64.Replace(' ', '+')));
            return JsonNode.Parse(strJson) as JsonObject ?? new JsonObject();
        }
        catch (Exception e)
        {
            Console.WriteLine("  bad DATA: " + e.Message);
            return new JsonObject();
        }
    }

    JsonObject Dispatch(string strCmd, Dictionary<string, string> aQuery, JsonObject lpData, Dictionary<string, string> aForm)
    {
        if (strCmd == "A1") return LogIn(aQuery, lpData);
        if (strCmd == "K1") return KakaoToken(lpData);

        if (!m_State.Accounts.TryGetValue(aQuery.GetValueOrDefault("GUID", ""), out Account lpAcc)) return Result(1000);
        if (aQuery.GetValueOrDefault("TOKEN") != lpAcc.Token) return Result(1001);
        string strNick = Str(lpData, "NICK") ?? Str(lpData["USER"], "NICK");
        if (!string.IsNullOrEmpty(strNick)) lpAcc.Nick = strNick;

        switch (strCmd)
        {
            case "A3": return SaveManaged(lpAcc, lpData);
            case "G2": return SaveGlobal(lpAcc, aForm.GetValueOrDefault("SAVEFILE"), lpData);
            case "G3": return Load(lpAcc);
            case "G4": return BackupList(lpAcc, false);
            case "G5": return BackupList(lpAcc, true);
            case "P1": return StoreList();
            case "P2":
                if (string.IsNullOrEmpty(Str(lpData, "PID"))) return Result(4003);
                if (!s_aProduct.Any(a => a[0] == Str(lpData, "PRODUCT_CODE"))) return Result(4004);
                lpAcc.Orders[Str(lpData, "PID")] = Str(lpData, "PRODUCT_CODE");
                return Result(1, new JsonObject { ["DEVELOP_PAYLOAD"] = lpAcc.Guid + "-" + Str(lpData, "PID") });
            case "P3": return VerifyReceipt(lpAcc, aForm.GetValueOrDefault("SIG"), aForm.GetValueOrDefault("RECEIPT"));
            case "P4": return ProvidePurchased(lpAcc, Str(lpData, "PID") + "/" + Str(lpData, "ORDER_ID"));
            case "C1": return Coupon(lpAcc, (Str(lpData, "CODE") ?? "").Trim().ToUpperInvariant());
            case "C2": return BeginnerGift(lpAcc);
            case "M1": return MailList(lpAcc, Int(lpData, "PAGE", 1), Int(lpData, "READ", 1));
            case "M2": return MailReceive(lpAcc, Int(lpData, "ID"));
            case "M3": return MailDelete(lpAcc, Int(lpData, "ID"));
            case "N1": return NoticeList(lpAcc);
            case "N2": return NoticePresent(lpAcc, Str(lpData, "ATTRIB") ?? "");
            case "K6": return FriendsList(lpAcc, Int(lpData, "FILTER"), Int(lpData, "PAGE", 1));
            case "K8": return Result(1, new JsonObject { ["RESULT"] = FindFriend(lpAcc, Str(lpData, "UUID")) != null || s_aInvitee.Select((n, i) => "i" + (i + 1)).Contains(Str(lpData, "UUID")) });
            case "KC": return FriendGift(lpAcc, FindFriend(lpAcc, Str(lpData, "UUID")));
            case "KH":
                if (Int(lpData, "DENY") != 0) lpAcc.Deny = Int(lpData, "DENY");   // KAKAOMSGBLK: 0 NONE asks, 1 BLOCK
                return Result(1, new JsonObject { ["DENY"] = lpAcc.Deny });
            case "KG":
                if (Int(lpData, "REUSE") == 0)
                    foreach (string strKey in m_State.Logins.Where(p => p.Value == lpAcc.Guid).Select(p => p.Key).ToList())
                        m_State.Logins.Remove(strKey);
                return Result(1);
        }
        if (strCmd.Length == 2 && strCmd[0] == 'R' && strCmd[1] >= '1' && strCmd[1] <= '8') return Ranking(lpAcc, strCmd[1] - '0');
        return Result(2001);
    }

    static JsonObject Result(int iCode, JsonObject lpData = null)
    {
        JsonObject lpReply = new JsonObject { ["RESULT"] = iCode };
        if (lpData != null) lpReply["DATA"] = lpData;
        return lpReply;
    }

    static string Str(JsonNode lpNode, string strKey)
    {
        if (lpNode is not JsonObject lpObj || lpObj[strKey] is not JsonValue lpValue) return null;
        return lpValue.TryGetValue(out string str) ? str : lpValue.ToJsonString();
    }

    static int Int(JsonNode lpNode, string strKey, int iDefault = 0)
    {
        string str = Str(lpNode, strKey);
        return double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : iDefault;
    }

    static JsonObject Obj(string strJson) => (JsonObject)JsonNode.Parse(strJson);
    static string Date(DateTime rTime) => rTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    void SendMail(Account lpAcc, string strText, string strAttach)
    {
        lpAcc.Mail.Add(new Mail { Id = m_State.NextMail++, Date = DateTime.UtcNow, Text = strText, Attach = Obj(strAttach) });
    }

    // A1: the social ID (GID, FID or KID) maps to one account with a stable GUID and TOKEN.
    JsonObject LogIn(Dictionary<string, string> aQuery, JsonObject lpData)
    {
        string strLogin = null;
        foreach (string strKey in new[] { "GID", "FID", "KID" })
            if (!string.IsNullOrEmpty(aQuery.GetValueOrDefault(strKey))) strLogin = strKey[0] + aQuery[strKey];
        if (strLogin == null && !string.IsNullOrEmpty(Str(lpData, "UDID"))) strLogin = "U" + Str(lpData, "UDID");
        if (strLogin == null) return Result(2001);

        if (!m_State.Logins.TryGetValue(strLogin, out string strGuid) || !m_State.Accounts.ContainsKey(strGuid))
        {
            int iNumber = m_State.NextAccount++;
            strGuid = "u" + iNumber.ToString("D7");
            m_State.Accounts[strGuid] = new Account { Number = iNumber, Guid = strGuid, Token = System.Guid.NewGuid().ToString("N") };
            m_State.Logins[strLogin] = strGuid;
        }
        Account lpAcc = m_State.Accounts[strGuid];
        if (!string.IsNullOrEmpty(Str(lpData, "NICK"))) lpAcc.Nick = Str(lpData, "NICK");
        return Result(1, new JsonObject { ["GUID"] = lpAcc.Guid, ["TOKEN"] = lpAcc.Token });
    }

    // K1: a Kakao access token maps to a stable numeric Kakao ID, the KID of the next A1.
    JsonObject KakaoToken(JsonObject lpData)
    {
        string strToken = Str(lpData, "ACCESS_TOKEN");
        if (string.IsNullOrEmpty(strToken)) return Result(2001);
        if (!m_State.KakaoIds.TryGetValue(strToken, out long lID)) m_State.KakaoIds[strToken] = lID = m_State.NextKakao++;
        return Result(1, new JsonObject { ["ID"] = lID, ["NICKNAME"] = "Kakao" + lID });
    }

    // A3: the managed part. In a parallel save it may come just before or just after its G2.
    JsonObject SaveManaged(Account lpAcc, JsonObject lpData)
    {
        lpAcc.Game = lpData["GAME"]?.DeepClone() as JsonObject ?? lpAcc.Game;
        lpAcc.Items = lpData["ITEMS"]?.DeepClone() as JsonObject ?? lpAcc.Items;
        lpAcc.LastSave = DateTime.UtcNow;
        SaveEntry lpLast = lpAcc.Saves.LastOrDefault();
        if (lpLast != null && (DateTime.UtcNow - lpLast.Time).TotalSeconds < 10)
        {
            lpLast.Game = (JsonObject)lpAcc.Game?.DeepClone();
            lpLast.Items = (JsonObject)lpAcc.Items?.DeepClone();
        }
        return Result(1);
    }

    // G2: the global part, kept byte-exact as a new entry of the save history. An unforced save
    // (FORCE 0) from another device than the last save's is refused with 5002.
    JsonObject SaveGlobal(Account lpAcc, string strSaveFile, JsonObject lpData)
    {
        if (string.IsNullOrEmpty(strSaveFile)) return Result(2001);
        string strUdid = Str(lpData, "UDID");
        if (Int(lpData, "FORCE") == 0 && lpAcc.Udid != null && strUdid != lpAcc.Udid) return Result(5002);
        lpAcc.Udid = strUdid;
        SaveEntry lpEntry = new SaveEntry { N = lpAcc.NextSave++, Time = DateTime.UtcNow,
            Game = (JsonObject)lpAcc.Game?.DeepClone(), Items = (JsonObject)lpAcc.Items?.DeepClone() };
        m_State.Blobs[lpAcc.Guid + "/" + lpEntry.N] = strSaveFile;
        lpAcc.Saves.Add(lpEntry);
        while (lpAcc.Saves.Count > SAVE_KEEP)
        {
            m_State.Blobs.Remove(lpAcc.Guid + "/" + lpAcc.Saves[0].N);
            lpAcc.Saves.RemoveAt(0);
        }
        lpAcc.LastSave = DateTime.UtcNow;
        return Result(1);
    }

    string BlobURL(Account lpAcc, SaveEntry lpEntry) => $"http://127.0.0.1:{m_iPort}/blob/{lpAcc.Guid}/{lpEntry.N}";

    // G3: NEW for an account without a save, otherwise the URL of the latest blob; GAME and
    // ITEMS go at the top level, where the client reads them.
    JsonObject Load(Account lpAcc)
    {
        SaveEntry lpLast = lpAcc.Saves.LastOrDefault();
        JsonObject lpReply = lpLast == null ? Result(1, new JsonObject { ["NEW"] = true })
            : Result(1, new JsonObject { ["URL"] = BlobURL(lpAcc, lpLast) });
        // a new account starts on floor 1 (the client reads FLOOR into UserTotalDays)
        lpReply["GAME"] = lpAcc.Game?.DeepClone() ?? Obj("{\"SEASON\":1,\"LEVEL\":1,\"FLOOR\":1,\"CLASS\":0,\"MAX_LEVEL\":1,\"MAX_FLOOR\":1}");
        if (lpAcc.Items != null) lpReply["ITEMS"] = lpAcc.Items.DeepClone();
        return lpReply;
    }

    // G4 (recover): every kept save, newest first. G5 (backup): the newest save of each day.
    JsonObject BackupList(Account lpAcc, bool bDaily)
    {
        JsonArray aList = new JsonArray();
        HashSet<DateTime> aDays = new();
        for (int i = lpAcc.Saves.Count - 1; i >= 0; i--)
        {
            SaveEntry lpEntry = lpAcc.Saves[i];
            if (bDaily && !aDays.Add(lpEntry.Time.Date)) continue;
            JsonObject lpRow = new JsonObject { ["DATE"] = lpEntry.Time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), ["URL"] = BlobURL(lpAcc, lpEntry) };
            if (lpEntry.Game != null) lpRow["GAME"] = lpEntry.Game.DeepClone();
            if (lpEntry.Items != null) lpRow["ITEMS"] = lpEntry.Items.DeepClone();
            aList.Add(lpRow);
        }
        JsonObject lpReply = Result(1, new JsonObject { ["LIST"] = aList });
        lpReply["GAME"] = lpAcc.Game?.DeepClone() ?? Obj("{\"SEASON\":1,\"LEVEL\":1}");
        lpReply["ITEMS"] = lpAcc.Items?.DeepClone() ?? new JsonObject();
        return lpReply;
    }

    static JsonObject StoreList()
    {
        JsonArray aList = new JsonArray();
        foreach (string[] aProduct in s_aProduct)
        {
            JsonObject lpRow = new JsonObject { ["PRODUCT_CODE"] = aProduct[0], ["PRICE"] = int.Parse(aProduct[1]),
                ["DAILY"] = 0, ["LIMIT"] = aProduct.Length > 5 ? aProduct[5] : "0", ["DISPLAY"] = 1, ["SHOP"] = aProduct[2], ["TID"] = int.Parse(aProduct[3]) };
            foreach (var pItem in Obj(aProduct[4])) lpRow[pItem.Key] = pItem.Value.DeepClone();
            aList.Add(lpRow);
        }
        return Result(1, new JsonObject { ["VERSION"] = 1, ["PRODUCT_LIST"] = aList });
    }

    // P3: no market pays here, so every receipt is refused; only tests that start this server in their
    // own process may let a test purchase through (s_bTestReceipts), for a payload this account got from P2.
    public static bool s_bTestReceipts;
    static JsonObject VerifyReceipt(Account lpAcc, string strSig, string strReceipt)
    {
        if (string.IsNullOrEmpty(strReceipt)) return Result(4001);
        if (string.IsNullOrEmpty(strSig)) return Result(4000);
        if (!s_bTestReceipts) return Result(4002);
        JsonObject lpReceipt;
        try { lpReceipt = Obj(strReceipt); } catch (JsonException) { return Result(4009); }
        string strPayload = Str(lpReceipt, "developerPayload") ?? "", strOrder = Str(lpReceipt, "orderId");
        string strPID = strPayload.StartsWith(lpAcc.Guid + "-") ? strPayload[(lpAcc.Guid.Length + 1)..] : "";
        if (!lpAcc.Orders.TryGetValue(strPID, out string strProduct) || strProduct != Str(lpReceipt, "productId")) return Result(4008);
        if (string.IsNullOrEmpty(strOrder)) return Result(4005);
        lpAcc.Orders.Remove(strPID);
        lpAcc.Orders[strPID + "/" + strOrder] = strProduct;
        return Result(1, new JsonObject { ["ORDER_ID"] = strOrder, ["PRODUCT_ID"] = strProduct, ["DEVELOPER"] = false });
    }

    // P4: a verified order is provided once; its contents go to the mailbox.
    JsonObject ProvidePurchased(Account lpAcc, string strKey)
    {
        if (!lpAcc.Orders.Remove(strKey, out string strProduct)) return Result(4005);
        string[] aProduct = s_aProduct.First(a => a[0] == strProduct);
        SendMail(lpAcc, "Purchase " + strProduct, aProduct[4]);
        return Result(1, new JsonObject { ["PRODUCT_CODE"] = strProduct });
    }

    JsonObject Coupon(Account lpAcc, string strCode)
    {
        if (!s_aCoupon.TryGetValue(strCode, out var rCoupon)) return Result(6001);
        if (!rCoupon.bValid) return Result(6004);
        if (!lpAcc.Used.Add("C1:" + strCode)) return Result(6002);
        SendMail(lpAcc, "Coupon " + strCode, rCoupon.strAttach);
        return Result(1);
    }

    JsonObject BeginnerGift(Account lpAcc)
    {
        if (!lpAcc.Used.Add("C2")) return Result(6011);
        SendMail(lpAcc, "Welcome gift for new players", "{\"HEART\":50,\"KEY\":1}");
        return Result(1, new JsonObject { ["NEW_USER"] = 1, ["RECEIVED"] = 0 });
    }

    // M1: READ 0 lists the mails not yet received, READ 1 all of them; PAGE in the reply is the
    // page count.
    JsonObject MailList(Account lpAcc, int iPage, int iRead)
    {
        List<Mail> aMail = lpAcc.Mail.Where(m => iRead != 0 || !m.Read).OrderByDescending(m => m.Id).ToList();
        JsonArray aList = new JsonArray();
        foreach (Mail lpMail in aMail.Skip((Math.Max(iPage, 1) - 1) * MAIL_PER_PAGE).Take(MAIL_PER_PAGE))
            aList.Add(new JsonObject { ["ID"] = lpMail.Id, ["DATE"] = Date(lpMail.Date), ["READ"] = lpMail.Read ? 1 : 0,
                ["TEXT"] = lpMail.Text, ["ATTACH"] = lpMail.Attach.DeepClone() });
        return Result(1, new JsonObject { ["COUNT"] = aMail.Count, ["UNREAD"] = lpAcc.Mail.Count(m => !m.Read),
            ["PAGE"] = (aMail.Count + MAIL_PER_PAGE - 1) / MAIL_PER_PAGE, ["MAIL"] = aList });
    }

    // M2: gives the attachments of one mail (ID 0: of every mail) once; DATA.ATTACH is their sum.
    static JsonObject MailReceive(Account lpAcc, int iID)
    {
        JsonObject lpSum = new JsonObject();
        foreach (Mail lpMail in lpAcc.Mail.Where(m => !m.Read && (iID == 0 || m.Id == iID)))
        {
            lpMail.Read = true;
            foreach (var pItem in lpMail.Attach)
                lpSum[pItem.Key] = (lpSum[pItem.Key]?.GetValue<decimal>() ?? 0) + pItem.Value.GetValue<decimal>();
        }
        return Result(1, lpSum.Count > 0 ? new JsonObject { ["ATTACH"] = lpSum } : new JsonObject());
    }

    // M3: deletes one mail, or with ID 0 every mail already received.
    static JsonObject MailDelete(Account lpAcc, int iID)
    {
        int iRemoved = lpAcc.Mail.RemoveAll(m => iID == 0 ? m.Read : m.Id == iID);
        return Result(1, new JsonObject { ["REMOVED"] = iRemoved });
    }

    // R1-R4 all time, R5-R8 over the accounts saved in the last 7 days; the score key is the
    // client's GetValueKey(category). Every row carries all four keys.
    JsonObject Ranking(Account lpAcc, int iCategory)
    {
        string strKey = s_aRankKey[(iCategory - 1) % 4];
        List<Account> aRanked = m_State.Accounts.Values
            .Where(a => a.Game != null && (iCategory <= 4 || (DateTime.UtcNow - a.LastSave).TotalDays < 7))
            .OrderByDescending(a => Int(a.Game, strKey)).ThenBy(a => a.Number).ToList();
        JsonObject Row(Account a, int iRank)
        {
            JsonObject lpRow = new JsonObject { ["RANK"] = iRank, ["GUID"] = a.Guid, ["NICK"] = a.Nick };
            foreach (string strScore in s_aRankKey) lpRow[strScore] = Int(a.Game, strScore);
            return lpRow;
        }
        JsonArray aList = new JsonArray();
        for (int i = 0; i < aRanked.Count && i < RANK_LIST; i++) aList.Add(Row(aRanked[i], i + 1));
        return Result(1, new JsonObject { ["GUID"] = lpAcc.Guid, ["LIST"] = aList, ["MINE"] = Row(lpAcc, aRanked.IndexOf(lpAcc) + 1) });
    }

    static JsonObject NoticeList(Account lpAcc)
    {
        JsonArray aList = new JsonArray();
        foreach (string[] aNotice in s_aNotice)
        {
            JsonObject lpRow = new JsonObject { ["ID"] = int.Parse(aNotice[0]), ["DATE"] = aNotice[1], ["TITLE"] = aNotice[2], ["CONTENT"] = aNotice[3] };
            if (aNotice[4].Length > 0) lpRow["ATTRIB"] = aNotice[4];
            aList.Add(lpRow);
        }
        return Result(1, new JsonObject { ["GUID"] = lpAcc.Guid, ["LIST"] = aList });
    }

    // N2: the present of the notice with this ATTRIB, once per account, delivered as mail.
    JsonObject NoticePresent(Account lpAcc, string strAttrib)
    {
        if (strAttrib.Length == 0 || !s_aNotice.Any(n => n[4] == strAttrib) || !lpAcc.Used.Add("N2:" + strAttrib))
            return Result(1, new JsonObject());
        SendMail(lpAcc, "Notice present", NOTICE_PRESENT);
        return Result(1, new JsonObject { ["ATTACH"] = Obj(NOTICE_PRESENT) });
    }

    // K6: the other local accounts are the player's friends in the game (FILTER 1, newest first); the Kakao
    // friends who do not play yet (s_aInvitee) are the ones to invite (FILTER 2).
    JsonObject FriendsList(Account lpAcc, int iFilter, int iPage)
    {
        List<(string, long, string, bool)> aFriends = iFilter == 1
            ? m_State.Accounts.Values.Where(a => a != lpAcc).OrderByDescending(a => a.Number).Select(a => ("k" + a.Guid, (long)a.Number, a.Nick, a.Deny != 1)).ToList()
            : iFilter == 2 ? s_aInvitee.Select((n, i) => ("i" + (i + 1), 900001L + i, n, true)).ToList() : new();
        JsonArray aList = new JsonArray();
        foreach (var (strUUID, lID, strNick, bAllowed) in aFriends.Skip((Math.Max(iPage, 1) - 1) * FRIENDS_PER_PAGE).Take(FRIENDS_PER_PAGE))
            aList.Add(new JsonObject { ["UUID"] = strUUID, ["USER_ID"] = lID, ["NICK"] = strNick,
                ["ALLOWED_MSG"] = bAllowed, ["RELATION"] = 1, ["TALK_OS"] = "android", ["APP_REGISTER"] = iFilter });
        return Result(1, new JsonObject { ["COUNT"] = aFriends.Count,
            ["TOTAL_PAGE"] = (aFriends.Count + FRIENDS_PER_PAGE - 1) / FRIENDS_PER_PAGE, ["LIST"] = aList });
    }

    Account FindFriend(Account lpAcc, string strUUID)
    {
        if (strUUID == null || !strUUID.StartsWith('k')) return null;
        return m_State.Accounts.TryGetValue(strUUID[1..], out Account a) && a != lpAcc ? a : null;
    }

    // KC: one heart to a friend by mail, once a day per friend.
    JsonObject FriendGift(Account lpAcc, Account lpFriend)
    {
        if (lpFriend == null || lpFriend.Deny == 1) return Result(1, new JsonObject { ["RESULT"] = false, ["ERROR"] = "This friend does not take gifts." });
        if (!lpAcc.Used.Add($"KC:{lpFriend.Guid}:{DateTime.UtcNow:yyyy-MM-dd}"))
            return Result(1, new JsonObject { ["RESULT"] = false, ["ERROR"] = "Already sent a gift to this friend today." });
        SendMail(lpFriend, "Gift from " + lpAcc.Nick, "{\"HEART\":1}");
        return Result(1, new JsonObject { ["RESULT"] = true, ["ATTACH"] = Obj("{\"HEART\":1}") });
    }
}
