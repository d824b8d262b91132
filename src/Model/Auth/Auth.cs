/*
 * Plain data shapes for ping, register, login, account transfer, link codes, email tokens and
 * token reissue. They have only public fields and no behavior. Field names mix snake_case and
 * camelCase, and serialized key names follow the field names.
 */
namespace Minerel.Model.Auth
{
    public class PingResponse
    {
        public PingInfo ping_info;
    }

    public class PingInfo
    {
        public string host;
        public int port;
        public int port_str;
    }

    public class RegisterResponse
    {
        public string identifier;
    }

    public class LoginResponse
    {
        public string accessToken;
        public string tokenType;
        public string secret;
        public string algorithm;
        public int expiresIn;
    }

    /// <summary>
    /// Pairs a link code with a user id and a Device description.
    /// </summary>
    public class TransfersLinkCodeRequest
    {
        public string code;
        public int user_id;
        public Device device;
    }

    /// <summary>
    /// The email-based transfer sends credentials together with the same Device description.
    /// </summary>
    public class TransfersEmailRequest
    {
        public string email;
        public string password;
        public Device device;
    }


    public class TransfersResponse
    {
        public int userId;
        public string identifier;
    }

    public class LinkCodesResponse
    {
        public string link_code;
        /// <summary>
        /// Expiry is an int; its unit and epoch are set outside this code.
        /// </summary>
        public int expires_at;
    }

    public class LinkCodesValidateRequest
    {
        public string platform_difference;
    }

    /// <summary>
    /// The password is sent twice, once as the confirmation.
    /// </summary>
    public class EmailTokensRequest
    {
        public string email;
        public string password;
        public string password_confirmation;
    }

    public class EmailTokensConfirmRequest
    {
        public string token;
    }

    public class ReissueTokensRequest
    {
        public int user_id;
        public string email;
    }

    /// <summary>
    /// Carries the token together with the new password and its confirmation.
    /// </summary>
    public class ReissueTokensReissueRequest
    {
        public string token;
        public string password;
        public string password_confirmation;
    }

    public class PretransferRequest
    {
        public string email;
        public string password;
    }

    /// <summary>
    /// Wraps the User returned by the pretransfer check.
    /// </summary>
    public class PretransferResponse
    {
        public User user;
    }

    /// <summary>
    /// The device descriptor embedded in both transfer requests.
    /// </summary>
    public class Device
    {
        public string unique_id;
        public string platform;
        public string device;
        public string device_model;
        public string os_version;
    }

    public class User
    {
        public int id;
        public int youthRank;
        public string fullName;
        public string platform;

    }
}
