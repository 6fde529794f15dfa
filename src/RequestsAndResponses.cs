/*
 * Defines the payloads sent to the game server and the shapes of its replies. Request types derive
 * from RequestData. SimpleData stamps the current session id when it is constructed, so it must be
 * created after Player.Instance.SessionId is set. LoginData builds the login payload and, for full
 * logins, hashes the password with a salt. LoginDataFromLocalSave then overrides the player id and
 * hash from PlayerPrefs. The response classes are plain containers; BaseResponseOld adds a block
 * of player-status values, all typed as strings.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using CCGKit;
using System.Text;
using System.Security.Cryptography;


#region Requests

[Serializable]
public class RequestData
{
}

/// <summary>
/// Bundles an endpoint name, a payload and a typed callback. T must derive from BaseResponse.
/// </summary>
public class UniversalRequest<T> where T : BaseResponse
{
    public string controller;
    public SimpleData data;
    public Action<T> response;
}

[Serializable]
public class SimpleData : RequestData
{
    public string sessionID;
    public SimpleData()
    {
        // The session id is copied at construction, so changing Player.Instance.SessionId later
        // does not update an existing request.
        this.sessionID = Player.Instance.SessionId;
    }
}

public class PreLoginData : RequestData
{
    /// <summary>
    /// Read from the device when the object is created.
    /// </summary>
    public string deviceID = SystemInfo.deviceUniqueIdentifier;
}

public class PreLoginResponce
{
    public bool HasCharacter;
    public bool HasAccount;
}

public class LoginData : RequestData
{
    public string deviceID = SystemInfo.deviceUniqueIdentifier;
    public string PlayerName;
    public int PlayerWay;
    public string passHash = "";
    public string email = "";
    public bool newAccount;
    public string package = "com.jalririo.omega";
    public string version = Application.version;
    public bool newPlayer;
    /// <summary>
    /// Appended to the password before hashing on the FULL path.
    /// </summary>
    string logsalt = "YOUR_LOGIN_SALT";
    public string os = "Android";
    public LoginType Type;
    public string timeZone;
    public string isServerChange = "false";

    public LoginData(string email, string password, LoginType type)
    {
        // Uses the local zone's standard-time name, even during daylight saving.
        timeZone = TimeZone.CurrentTimeZone.StandardName;
        Type = type;
        // FAST nulls both credentials, and FULL sets the email and salted hash. Any other
        // LoginType keeps the field defaults of an empty email and empty hash.
        if (type == LoginType.FAST)
        {
            this.email = null;
            this.passHash = null;
        }
        else if (type == LoginType.FULL)
        {
            this.email = email;
            // Hashes password followed by salt, not the salt first. The result is the lowercase
            // hex MD5 of the combined string.
            this.passHash = CalculateMD5Hash(password + this.logsalt);
        }


    }

    public string CalculateMD5Hash(string s)
    {
        // The string becomes bytes in ISO-8859-1, one byte per character, before MD5 yields 16
        // bytes.
        var hashBytes = new MD5CryptoServiceProvider().ComputeHash(Encoding.GetEncoding("ISO-8859-1").GetBytes(s));

        return ToHex(hashBytes);
    }

    /// <summary>
    /// Each byte becomes two lowercase hex digits, so {0x0A, 0xFF} gives "0aff" and a 16-byte MD5
    /// gives 32 characters.
    /// </summary>
    static string ToHex(byte[] data)
    {
        string debug_hash = "";
        StringBuilder builder = new StringBuilder();

        for (int i = 0; i < data.Length; ++i)
        {
            debug_hash += data[i].ToString();
            debug_hash += ",";
            builder.Append(data[i].ToString("x2"));
        }

        return builder.ToString();
    }
}

public class LoginDataFromLocalSave : LoginData
{
    public int playerId;

    public LoginDataFromLocalSave(string email, string password, LoginType loginType)
        : base(email, password, loginType)
    {
        // GetInt returns 0 for a missing key, so 0 means no saved id and playerId keeps its
        // default.
        if (PlayerPrefs.GetInt("PlayerID") != 0)
        {
            this.playerId = PlayerPrefs.GetInt("PlayerID");
        }

        if (loginType == LoginType.FULL)
        {
            // On FULL logins the saved hash replaces the one the base constructor computed from
            // the password argument.
            this.passHash = PlayerPrefs.GetString("passHash");
        }

        timeZone = TimeZone.CurrentTimeZone.StandardName;
    }
}


#endregion

#region Responses

[Serializable]
public class IncomingStat
{
    public string type;
    public int baseValue;
    public int minValue;
    public int maxValue;
    public int effectiveValue;
}

[Serializable]
public class PlayerServerData
{
    public int PlayerId;
    public int PlayerArmyIndex;
    public string Name;
    public int MaxArmiesCount;
    public int MaxArmiesCountTotal;
    public List<IncomingStat> Stats;
    public List<ResourceData> Inventory;
    public Avatar Avatar;
    public PleyerConfig Config;
    public List<UniqueCardData> Reserve;
    public List<StashCard> Stash;
    public List<ArmyData> Armies;
    public List<BossData> Bosses;
    public NotificationCounter Notification;
}

[Serializable]
public class PleyerConfig
{
    public string ChatServerIP;
    public int ChatServerPort;
    public string Localization;
    public int ImprovementCardCostModifier;

}

/// <summary>
/// Every status value is a string, so callers must parse numbers such as gold or level themselves.
/// </summary>
public abstract class BaseResponseOld : BaseResponse
{
    public string AvaliableUpgradePoints;
    public string PlayerBaseRecruitmentSign;
    public string PlayerSpecialRecruitmentSign;
    public string PlayerGold;
    public string PlayerPremiumMoney;
    public string PlayerLevel;
    public string PlayerExperience;
    public string PlayerExpToLevel;
    public string PlayerEndurance;
    public string PlayerMaxEndurance;
    public string PlayerEnduranceRecoveryTime;
    public string AchievementsCounter;
    public string MailCounter;
    public string PlayerFatigue;
    public string PlayerMaxFatigue;
    public string PlayerFatigueRecoveryTime;
    public string PlayerTickets;
    public string Now;
    public List<Message> Messages;
    public List<ResourceStringData> LevelupRewards;
}

public class EmptyResponse : BaseResponse
{

}

public class EmptyResponseOld : BaseResponseOld
{ }




[Serializable]
public class LoginResponse : BaseResponse
{
    /// <summary>
    /// Mixes auto-properties and public fields, so a serializer that reads only one of the two
    /// kinds will skip the others.
    /// </summary>
    public string SessionID { get; set; }
    public int playerId { get; set; }
    public string PlayerName { get; set; }
    public string PlayerArmyIndex { get; set; }
    public string PlayerMaxArmiesCount { get; set; }
    public string PurchaseIDToBoughAdditionalArmy { get; set; }
    public string PlayerLanguage;
    public string ChatServerIP;
    public string ChatServerPort;
    public string PlayerGraphicPartName { get; set; }
}

#endregion
