/*
 * Converts strings to and from Base64 over their UTF-8 bytes, used for the password token stored
 * in the registry.
 */
namespace RalleRix.License.Managers {
    using System;
    using System.Text;

    public class PDUtilities {

        public static string Base64Encode(string plainText) {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(plainText));
        }

        /// <summary>
        /// Null, empty and malformed input all give an empty string rather than an exception, so
        /// callers cannot tell them apart.
        /// </summary>
        public static string Base64Decode(string base64Text) {
            if (string.IsNullOrEmpty(base64Text)) {
                return string.Empty;
            }
            try {
                byte[] b64Bytes = Convert.FromBase64String(base64Text);
                return System.Text.Encoding.UTF8.GetString(b64Bytes);
            }
            catch (FormatException) {
                return string.Empty;
            }
        }
    }
}
