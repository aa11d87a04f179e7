/*
 * Serializes an object to XML with XmlSerializer, using the object's runtime type. The string
 * overloads go through the stream overload, which writes into a new MemoryStream. The stream's
 * bytes are then decoded as UTF-8 by StringSupp.GetStringFromMemoryStream. Every overload returns
 * true or throws, so errors surface as exceptions rather than as a false result.
 */
using System;
using System.IO;
using Utility.Status;
using System.Xml.Serialization;

namespace Utility
{
    public class SerializeSupp
    {
        /// <summary>
        /// Serialize Object In String
        /// </summary>
        /// <param name="cObject"></param>
        /// <param name="csXml"></param>
        /// <returns></returns>
        public static bool SerializeXml(object cObject, out string csXml)
        {
            csXml = string.Empty;

            // Only this overload checks for null; the stream overload would fail on
            // cObject.GetType().
            if (cObject == null)
            {
                throw new Exception("Custom Error: " + eStatus.OBJ_REQUIRED);
            }

            try
            {
                // Null namespaces select the plain Serialize call, which writes XmlSerializer's
                // default namespace declarations.
                SerializeXml(cObject, null, out csXml);

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Serializes to a stream, converts it to text and disposes the stream in finally, so
        /// callers receive only the string.
        /// </summary>
        public static bool SerializeXml(object cObject, XmlSerializerNamespaces cNamespaces, out string csXml)
        {
            csXml = string.Empty;
            MemoryStream cStreamData = null;

            try
            {
                if (!SerializeXml(cObject, cNamespaces, out cStreamData))
                {
                    return false;
                }

                if (!GetStringFromXmlStream(cStreamData, out csXml))
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                cStreamData.Dispose();
                cStreamData = null;
            }

            return true;
        }

        public static bool SerializeXml(object cObject, XmlSerializerNamespaces cNamespaces, out MemoryStream cStreamXml)
        {
            // The stream is left positioned at its end. The string overload reads it with ToArray,
            // which ignores the position.
            cStreamXml = new MemoryStream();

            try
            {

                // XmlSerializer needs a public type with a parameterless constructor. Because the
                // runtime type is used, a derived object serializes as itself.
                XmlSerializer cSerializer = new XmlSerializer(cObject.GetType());

                if (cNamespaces != null)
                {
                    cSerializer.Serialize(cStreamXml, cObject, cNamespaces);
                }
                else
                {
                    cSerializer.Serialize(cStreamXml, cObject);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;

        }

        /// <summary>
        /// Get String From XmlStream
        /// </summary>
        /// <param name="cStream"></param>
        /// <param name="csContent"></param>
        /// <returns></returns>
        private static bool GetStringFromXmlStream(MemoryStream cStream, out string csContent)
        {
            csContent = string.Empty;

            // Null throws here, whereas GetStringFromMemoryStream would return false for it.
            if (cStream == null)
            {
                throw new Exception("Custom Error: " + eStatus.OBJ_REQUIRED);
            }

            try
            {
                return StringSupp.GetStringFromMemoryStream(cStream, out csContent);

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

    }
}
