using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using CalneDor.Core;


namespace CalneDor.Licensing
{
    /// <summary>
    /// Represents a serialized product license containing serial number, email address of the
    /// licensee, license/product version and a product ID.
    /// </summary>
    /// <remarks>Uses Triple Data Encryption Standard (3DES) in cipher block chaining (CBC) mode.</remarks>
    public sealed class ProductLicense
    {
        public const string FileDescription = "CalneDor License";
        public const string FileExtension   = ".dat";

        public const int DefaultTrialPeriod  = 60; // in days
        public const int SerialNumberLength  = 16;

        public const string SerialNumberFree  = "FREE";
        public const string SerialNumberTrial = "TRIAL";

        private const int MaxTimestampTolerance = 30 * 60; // 30 minutes

        private const string C_License        = "License";
        private const string C_ActivationKey  = "ActivationKey";
        private const string C_EMail          = "EMail";
        private const string C_Name           = "Name";
        private const string C_ProductId      = "ProductId";
        private const string C_SerialNumber   = "SerialNumber";
        private const string C_Timestamp      = "Timestamp";
        private const string C_Version        = "Version";

        private const string C_UnableToRead       = "Unable to read license.";
        private const string C_UnableToWrite      = "Unable to write license.";
        private const string C_InvalidFileContent = "License contains invalid data.";

        private const string AlgorithmInitVector = "0000000000000000";
        private const string AlgorithmKey        = "LICENSE-KEY-PLACEHOLDER";

        private const int MaxProductIdLength = 45;

        private readonly string        _activationKey;
        private readonly string        _email;
        private readonly string        _name;
        private readonly string        _productId;
        private readonly string        _serialNumber;
        private readonly long          _timestamp;
        private readonly int           _version;


        public ProductLicense (
            string serialNumber,
            string productId,
            int    version,
            string name,
            string email,
            long   timestamp,
            string activationKey)
        {
            // Every instance holds validated data. This applies to licenses read from a file as
            // well, since FromFile builds its result through this constructor.
            Checks.CheckTrue (IsValidSerialNumber (serialNumber));
            Checks.CheckTrue (IsValidProductId    (productId));
            Checks.CheckTrue (IsValidVersion      (version));
            Checks.CheckTrue (IsValidTimestamp    (timestamp));
            Checks.CheckTrue (IsValidActivationKey(activationKey));

            _serialNumber   = serialNumber;
            _productId      = productId;
            _version        = version;
            // Name and email are optional; storing an empty string keeps Equals, GetHashCode and
            // Save free of null checks.
            _name           = name ?? string.Empty;
            _email          = email ?? string.Empty;
            _timestamp      = timestamp;
            _activationKey  = activationKey;
        }

        /// <summary>
        /// Get the activation key, a hex string of a SHA1 hash.
        /// </summary>
        public string ActivationKey
        {
            get { return _activationKey; }
        }

        /// <summary>
        /// Get the email address of the licensee, or an empty string if not available.
        /// </summary>
        public string EMail
        {
            get { return _email; }
        }

        /// <summary>
        /// Get the valid product ID which must be provided by the product accessing this license.
        /// The license has no knowledge of which product ID is valid and accepts valid product IDs
        /// according to <see cref="IsValidProductId(string)"/>.
        /// </summary>
        public string ProductId
        {
            get { return _productId; }
        }

        /// <summary>
        /// Get the serial number as provided by the serial number generator.
        /// </summary>
        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        /// <summary>
        /// Get a value indicating whether the license holds the serial number <see cref="SerialNumberFree" />. 
        /// </summary>
        public bool IsFree
        {
            get { return SerialNumber.Equals (SerialNumberFree, StringComparison.Ordinal); }
        }

        /// <summary>
        /// Get a value indicating whether the license holds the serial number <see cref="SerialNumberTrial" />. 
        /// </summary>
        public bool IsTrial
        {
            get { return SerialNumber.Equals (SerialNumberTrial, StringComparison.Ordinal); }
        }

        /// <summary>
        /// Get the name of the user of this product, or an empty string if not available.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The UTC timestamp, e.g. the time when this license was created.
        /// </summary>
        public long Timestamp
        {
            get { return _timestamp; }
        }

        /// <summary>
        /// The domain specific version of this license. Version numbering must begin with 1.
        /// </summary>
        public int Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Attempts to read a license from file.
        /// </summary>
        /// <param name="path">Path of file to read.</param>
        /// <exception cref="LicensingException">If reading the license data from file has failed.</exception>
        /// <exception cref="CalneDor.Core.PreconditionFailedException">If file cannot be found or <paramref name="path"/> is NULL or empty.</exception>
        public static ProductLicense FromFile (string path)
        {
            // The file may still disappear or become unreadable after this check, so the read
            // below catches those cases as well.
            Checks.CheckFileExists (path);

            byte[] encryptedBytes;

            try
            {
                encryptedBytes = File.ReadAllBytes (path);
            }
            catch (DirectoryNotFoundException exc)
            {
                throw new LicensingException (C_UnableToRead, exc);
            }
            catch (FileNotFoundException exc)
            {
                throw new LicensingException (C_UnableToRead, exc);
            }
            catch (IOException exc)
            {
                throw new LicensingException (C_UnableToRead, exc);
            }
            catch (UnauthorizedAccessException exc)
            {
                throw new LicensingException (C_UnableToRead, exc);
            }
            catch (System.Security.SecurityException exc)
            {
                throw new LicensingException (C_UnableToRead, exc);
            }

            // decrypt bytes
            byte[] xmlBytes;

            try
            {
                SymmetricAlgorithm algorithm = GetAlgorithm ();

                // A wrong key or IV, or a damaged or truncated file, usually shows up here as a
                // CryptographicException from padding removal, which is reported as
                // LicensingException.
                using (ICryptoTransform transform = algorithm.CreateDecryptor ())
                    xmlBytes = transform.TransformFinalBlock (encryptedBytes, 0, encryptedBytes.Length);

                algorithm.Clear ();
            }
            catch (CryptographicException exc)
            {
                throw new LicensingException (C_UnableToRead, exc);
            }

            // parse xml document
            var document = new XmlDocument ();    
            // With no resolver set, external resources named in the decrypted XML are not fetched
            // while parsing.
            document.XmlResolver = null;

            try
            {
                // Save encodes the XML as UTF-8 before encrypting, so both sides must keep the
                // same encoding.
                string xml = Encoding.UTF8.GetString (xmlBytes);
                document.LoadXml (xml);
            }
            catch (XmlException exc)
            {
                throw new LicensingException (C_UnableToRead, exc);
            }

            // The root element must be named "License"; any other root gives a null node here.
            XmlNode licenseNode = document.SelectSingleNode (C_License);

            if (licenseNode == null)
                throw new LicensingException (string.Format (C_InvalidFileContent, C_License));

            XmlNode serialNumberNode   = licenseNode.SelectSingleNode (C_SerialNumber);
            XmlNode productIdNode      = licenseNode.SelectSingleNode (C_ProductId);
            XmlNode versionNode        = licenseNode.SelectSingleNode (C_Version);
            XmlNode nameNode           = licenseNode.SelectSingleNode (C_Name);
            XmlNode eMailNode          = licenseNode.SelectSingleNode (C_EMail);
            XmlNode timestampNode      = licenseNode.SelectSingleNode (C_Timestamp);
            XmlNode activationKeyNode  = licenseNode.SelectSingleNode (C_ActivationKey);

            // All seven elements must be present, though Name and EMail may be empty. Empty serial
            // number, product ID or activation key elements pass this check but are rejected by
            // the constructor's validation.
            if (serialNumberNode == null || productIdNode == null || versionNode == null ||
                nameNode         == null || eMailNode     == null || timestampNode == null || activationKeyNode == null)
            {
                throw new LicensingException (C_InvalidFileContent);
            }

            // Version and timestamp are parsed with the invariant culture to match how Save writes
            // them; non-numeric or out-of-range text becomes a FormatException or
            // OverflowException and is reported as invalid content.
            try
            {
                // and create license object
                return new ProductLicense (
                    serialNumberNode.InnerText,
                    productIdNode.InnerText,
                    int.Parse (versionNode.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture),
                    nameNode.InnerText,
                    eMailNode.InnerText,
                    long.Parse (timestampNode.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture),
                    activationKeyNode.InnerText);
            }
            catch (ArgumentException exc)
            {
                throw new LicensingException (C_InvalidFileContent, exc);
            }
            catch (FormatException exc)
            {
                throw new LicensingException (C_InvalidFileContent, exc);
            }
            catch (InvalidCastException exc)
            {
                throw new LicensingException (C_InvalidFileContent, exc);
            }
            catch (OverflowException exc)
            {
                throw new LicensingException (C_InvalidFileContent, exc);
            }
        }

        /// <summary>
        /// Get the path of the license file inside the common application data directory, using a
        /// folder retrieved from <see cref="Environment.GetFolderPath" />.
        /// </summary>
        /// <param name="directoryName">Name of the product's directory, e.g. <c>MyProduct</c>. Must not be NULL or empty.</param>
        /// <param name="productId">Product ID as a string. Must be valid.</param>
        public static string GetPath (string directoryName, string productId)
        {
            Checks.CheckPath (directoryName);
            Checks.CheckTrue (IsValidProductId (productId));

            // Example: directoryName "MyProduct" and productId "my-app" give
            // <CommonApplicationData>/MyProduct/Licensemy-app.dat. There is no separator between
            // "License" and the product ID.
            return Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData) +
                   Path.DirectorySeparatorChar +
                   directoryName +
                   Path.DirectorySeparatorChar +
                   C_License +
                   productId +
                   FileExtension;
        }

        public string GetDisplaySerialNumber()
        {
            // FREE and TRIAL licenses carry no real serial number to show, so a dash is displayed
            // instead.
            return (SerialNumber.Length == 0 ||
                    SerialNumber.Equals (SerialNumberFree, StringComparison.Ordinal) ||
                    SerialNumber.Equals (SerialNumberTrial, StringComparison.Ordinal))
                ? "-"
                : SerialNumber;
        }

        /// <summary>
        /// Indicates whether the given serial number is valid. Serial number <see cref="SerialNumberFree" />
        /// and <see cref="SerialNumberTrial" /> are both considered being valid.
        /// </summary>
        /// <param name="serialNumber">Serial number to check.</param>
        /// <param name="caseSensitive">
        ///  <c>TRUE</c> to recognize differences in serial number case (default),
        /// <c>FALSE</c> to ignore.
        /// </param>
        /// <param name="fullOnly">
        /// <c>TRUE</c> to only accept a full valid serial number, <c>FALSE</c> to also accept serial
        /// number <see cref="SerialNumberFree" /> and <see cref="SerialNumberTrial" /> (default).
        /// </param>
        public static bool IsValidSerialNumber (string serialNumber, bool caseSensitive = true, bool fullOnly = false)
        {
            if (string.IsNullOrEmpty (serialNumber))
                return false;

            // Uppercasing before comparing lets "trial" or "free" match the special serial numbers
            // when case is ignored.
            if (!caseSensitive)
                serialNumber = serialNumber.ToUpperInvariant();

            if (!fullOnly &&
                (serialNumber.Equals (SerialNumberFree, StringComparison.Ordinal) ||
                 serialNumber.Equals (SerialNumberTrial, StringComparison.Ordinal)))
            {
                return true;
            }
            
            // A full serial number has exactly 16 characters from 0-9 and A-Z, e.g.
            // "ABCD1234EFGH5678".
            if (serialNumber.Length != SerialNumberLength)
                return false;

            return serialNumber.All (IsValidSerialNumberChar);
        }

        /// <summary>
        /// True if given value is not empty, not longer than <see cref="MaxProductIdLength" /> and
        /// consists of lowercase letters and hyphens only.
        /// </summary>
        public static bool IsValidProductId (string productId)
        {
            if (string.IsNullOrEmpty (productId))
                return false;

            // The product ID becomes part of the file name in GetPath, so it is limited to
            // lowercase letters and hyphens, e.g. "my-product", with at most 45 characters.
            if (productId.Length > MaxProductIdLength)
                return false;
            
            return productId.All (IsValidProductIdChar);
        }

        /// <summary>
        /// True if given value is greater than 0.
        /// </summary>
        public static bool IsValidVersion (int version)
        {
            return version >= 1;
        }

        /// <summary>
        /// Check whether the given timestamp is within the allowed bounds.
        /// </summary>
        /// <param name="timestamp">A timestamp, e.g. from a license</param>
        public static bool IsValidTimestamp (long timestamp)
        {
            // Timestamps are treated as seconds here, matching MaxTimestampTolerance (30 * 60 =
            // 1800).
            long localTimestamp = Conversions.DateTimeToTimestamp (DateTime.Now);

            if (timestamp < 0)
                return false;

            // A timestamp from the future is accepted only up to 30 minutes ahead of the local
            // clock, to allow for clock differences. Any past timestamp, including 0, is valid.
            if (timestamp > localTimestamp)
                return (Math.Abs (timestamp - localTimestamp) <= MaxTimestampTolerance);

            return true;
        }

        /// <summary>
        /// Checks if the given activation key string represents a hash value of type SHA1.
        /// </summary>
        /// <param name="activationKey">An activation key beeing a hex string</param>
        public static bool IsValidActivationKey (string activationKey)
        {
            return Checks.CheckHashStringSafe (activationKey, HashType.SHA1);
        }

        /// <summary>
        /// Normalizes a serial number by removing hyphens, converting to uppercase and checking
        /// validity.
        /// </summary>
        /// <param name="serialNumber">Serial number to normalize.</param>
        public static string NormalizeSerialNumber (string serialNumber)
        {
            if (string.IsNullOrEmpty (serialNumber))
                return null;

            // Example: "abcd-1234 efgh-5678" becomes "ABCD1234EFGH5678". "free" becomes "FREE",
            // which is also accepted. Any result that fails validation is returned as null.
            string normalized = serialNumber.Replace ("-", "").Replace (" ", "").Trim().ToUpperInvariant();

            return IsValidSerialNumber (normalized) ? normalized : null;
        }

        /// <summary>
        /// Get the remaining trial period in days.
        /// </summary>
        /// <param name="trialPeriod">
        /// Total lifetime of a trial license that counts from license's
        /// <see cref="Timestamp"/> in days. Must be positive.
        /// </param>
        /// <returns>Remaining days of trial license or 0.</returns>
        public int GetTrialPeriodRemainingDays (int trialPeriod = DefaultTrialPeriod)
        {
            Checks.CheckTrue (trialPeriod > 0);

            // Only TRIAL licenses expire; every other license reports 0 remaining days.
            if (!IsTrial)
                return 0;

            const double secondsPerDay = 1.0 * 24 * 60 * 60;
            // daysUsed is fractional, and the ceiling counts a partly used day as remaining.
            // Example: trialPeriod 60 and 59.2 days used gives ceiling(0.8) = 1; 61 days used
            // gives -1, which is clamped to 0. A timestamp in the future makes daysUsed negative,
            // so the result can exceed trialPeriod.
            double       daysUsed      = (Conversions.DateTimeToTimestamp (DateTime.Now) - _timestamp) / secondsPerDay;

            return Math.Max ((int) Math.Ceiling (trialPeriod - daysUsed), 0);
        }

        /// <summary>
        /// Attempts to save this license to file at the given path. If the file already exists, the
        /// file will be overwritten.
        /// </summary>
        /// <param name="path">Target path. Must not be NULL or empty.</param>
        /// <exception cref="LicensingException">If the license failed being written to file.</exception>
        public void Save (string path)
        {
            Checks.CheckPath (path);

            // first write license down to plain xml text
            var       buffer  = new StringBuilder();
            // The XML is built in memory first so that only encrypted bytes are ever written to
            // disk.
            TextWriter writer = new StringWriter (buffer);

            using (var xml = new XmlTextWriter (writer))
            {
                xml.Formatting = Formatting.Indented;
                xml.WriteStartDocument();
                xml.WriteStartElement (C_License);

                xml.WriteElementString (C_SerialNumber, _serialNumber);
                xml.WriteElementString (C_ProductId,    _productId);
                xml.WriteElementString (C_Version,      _version.ToString (CultureInfo.InvariantCulture));
                xml.WriteElementString (C_Name,         _name);
                xml.WriteElementString (C_EMail,        _email);
                xml.WriteElementString (C_Timestamp,    _timestamp.ToString (CultureInfo.InvariantCulture));
                xml.WriteElementString (C_ActivationKey,_activationKey);

                xml.WriteEndElement();
                xml.WriteEndDocument();
                xml.Close();
            }

            // encrypt!
            byte[] content = Encoding.UTF8.GetBytes (buffer.ToString());
            byte[] encrypted;

            using (SymmetricAlgorithm cryptoProvider = GetAlgorithm())
            using (ICryptoTransform encryptedTransform = cryptoProvider.CreateEncryptor())
                encrypted = encryptedTransform.TransformFinalBlock (content, 0, content.Length);

            // create missing destination directory
            try
            {
                string directoryName = Path.GetDirectoryName (path);

                // A missing directory is created. An existing file is deleted first, and any
                // failure from these steps or the write is reported as LicensingException.
                if (!Directory.Exists (directoryName))
                    Directory.CreateDirectory (directoryName);
                else if (File.Exists (path))
                    File.Delete (path);

                // finally write it down as file!
                File.WriteAllBytes (path, encrypted);
            }
            catch (DirectoryNotFoundException exc)
            {
                throw new LicensingException (C_UnableToWrite, exc);
            }
            catch (UnauthorizedAccessException exc)
            {
                throw new LicensingException (C_UnableToWrite, exc);
            }
            catch (IOException exc)
            {
                throw new LicensingException (C_UnableToWrite, exc);
            }
            catch (System.Security.SecurityException exc)
            {
                throw new LicensingException (C_UnableToWrite, exc);
            }
        }

        /// <summary>
        /// Timestamp takes no part in equality, so two licenses that differ only in Timestamp are
        /// equal. GetHashCode leaves it out as well, which keeps the two consistent.
        /// </summary>
        public override bool Equals (object obj)
        {
            ProductLicense other = obj as ProductLicense;

            if (other != null)
            {
                return _activationKey.Equals (other._activationKey, StringComparison.Ordinal) &&
                       _email.Equals (other._email, StringComparison.Ordinal) &&
                       _name.Equals (other._name, StringComparison.Ordinal) &&
                       _productId.Equals (other._productId, StringComparison.Ordinal) &&
                       _serialNumber.Equals (other._serialNumber, StringComparison.Ordinal) &&
                       _version.Equals (other._version);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Fields are never null: the constructor validates the required strings and replaces a
            // null name or email with an empty string.
            return _activationKey.GetHashCode() ^
                   _email.GetHashCode() ^
                   _name.GetHashCode() ^
                   _productId.GetHashCode() ^
                   _serialNumber.GetHashCode() ^
                   _version.GetHashCode();
        }

        /// <summary>
        /// Derives the 3DES key by hashing AlgorithmKey with SHA1 (20 bytes) and cutting it to 16
        /// bytes, a length TripleDES accepts as a two-key key. Saving and reading both depend on
        /// this method, so any change to the key, its length or the IV makes every license file
        /// written before unreadable.
        /// </summary>
        private static SymmetricAlgorithm GetAlgorithm()
        {
            // use SHA1 to make sure that this key has correct length
            byte[] key = AlgorithmKey.GetByteHash (HashType.SHA1);

            // SerialNumberLength (16) serves here only as the key length; changing the serial
            // number length would also change the encryption key.
            Array.Resize (ref key, SerialNumberLength);

            return new TripleDESCryptoServiceProvider
            {
                Key = key,
                IV  = AlgorithmInitVector.GetBytes()
            };
        }

        private static bool IsValidSerialNumberChar (char a)
        {
            if ((a >= '0') && (a <= '9'))
                return true;

            if ((a >= 'A') && (a <= 'Z'))
                return true;

            return false;
        }

        private static bool IsValidProductIdChar (char a)
        {
            if ((a >= 'a') && (a <= 'z'))
                return true;

            return a == '-';
        }
    }
}
