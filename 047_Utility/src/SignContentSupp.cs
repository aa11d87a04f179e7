/*
 * Produces and reads PKCS#7/CMS signed data with the .NET Pkcs classes. SignByPfx loads a
 * certificate and its private key from a PFX file, embeds the content in the message and returns
 * the encoded SignedCms. The path overload first reads the file's bytes. DecodeSignedP7M decodes
 * such a message and returns the embedded content without calling any signature check.
 */
using System;
using System.IO;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace Utility
{
    public class SignContentSupp
    {
        /// <summary>
        /// Sign Content with Pfx Certificate
        /// </summary>
        /// <param name="cContenToSign"></param>
        /// <param name="csPathCeritficatePfx"></param>
        /// <param name="csPassphraseCertificate"></param>
        /// <param name="bSignDate"></param>
        /// <returns></returns>
        public byte[] SignByPfx(byte[] cContenToSign, string csPathCeritficatePfx, string csPassphraseCertificate, bool bSignDate)
        {
            try
            {
                ContentInfo cContentInfo = new ContentInfo(cContenToSign);

                // false means the content is embedded in the output rather than detached from it.
                SignedCms cSignedCms = new SignedCms(cContentInfo, false);

                X509Certificate2 cCertificate = null;

                // An empty or null passphrase loads the PFX without a password.
                if (!String.IsNullOrEmpty(csPassphraseCertificate))
                {
                    cCertificate = new X509Certificate2(csPathCeritficatePfx, csPassphraseCertificate);
                }
                else
                {
                    cCertificate = new X509Certificate2(csPathCeritficatePfx);
                }


                // The signer is identified in the output by the certificate's issuer and serial
                // number.
                CmsSigner cSigner = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, cCertificate);

                if (bSignDate)
                {
                    // Adds a signing-time signed attribute taken from the local clock; without it
                    // the signature carries no signing time.
                    cSigner.SignedAttributes.Add(new Pkcs9SigningTime(DateTime.Now));
                }

                // Needs the certificate's private key, which the PFX has to contain, or this call
                // throws.
                cSignedCms.ComputeSignature(cSigner);

                return cSignedCms.Encode();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public byte[] SignByPfx(string csPathFileToSign, string csPathCeritficatePfx, string csPassphraseCertificate, bool bSignDate)
        {
            try
            {
                byte[] cContenToSign = File.ReadAllBytes(csPathFileToSign);

                return SignByPfx(cContenToSign, csPathCeritficatePfx, csPassphraseCertificate, bSignDate);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static byte[] DecodeSignedP7M(byte[] cSignedContent)
        {
            SignedCms cSignedCms = new SignedCms();
            cSignedCms.Decode(cSignedContent);

            byte[] cResultContent = cSignedCms.ContentInfo.Content;

            return cResultContent;
        }

    }

}
