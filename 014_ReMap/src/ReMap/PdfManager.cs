/*
 * Walks every page of a PDF and writes at most one image per page as a JPEG named after the page
 * number. For each page it reads the XObject dictionary from the page resources. It takes the
 * first indirect entry whose Subtype is Image that GDI+ can load from the stream's raw, undecoded
 * bytes. The reader and the random-access file are both closed in the finally block, also when
 * decoding throws. GetImageEncoder looks up the GDI+ encoder used for saving.
 */
using System;
using System.Drawing;
using System.Text;
using iTextSharp.text.pdf;
using System.IO;
using iTextSharp.text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Globalization;

namespace ReMap
{
    class PdfManager
    {
        public static void ExtractImagesFromPDF(string sourcePdf, string outputPath)
        {
            iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(sourcePdf);

            // NOTE: This will only get the first image it finds per page.
            iTextSharp.text.pdf.RandomAccessFileOrArray raf = new iTextSharp.text.pdf.RandomAccessFileOrArray(sourcePdf);

            try
            {
                for (int pageNumber = 1; pageNumber <= reader.NumberOfPages; pageNumber++)
                {
                    iTextSharp.text.pdf.PdfDictionary pg = reader.GetPageN(pageNumber);

                    iTextSharp.text.pdf.PdfDictionary res = (iTextSharp.text.pdf.PdfDictionary)iTextSharp.text.pdf.PdfReader.GetPdfObject(
                                                            (PdfObject)pg.Get(iTextSharp.text.pdf.PdfName.Resources));
                    iTextSharp.text.pdf.PdfDictionary xobj = (iTextSharp.text.pdf.PdfDictionary)iTextSharp.text.pdf.PdfReader.GetPdfObject(res.Get(iTextSharp.text.pdf.PdfName.Xobject));

                    // Pages without an XObject dictionary are skipped and produce no file.
                    if (xobj != null)
                    {
                        foreach (iTextSharp.text.pdf.PdfName name in xobj.Keys)
                        {
                            iTextSharp.text.pdf.PdfObject obj = xobj.Get(name);
                            // Only indirect entries are handled, since the object number of the
                            // reference is needed to fetch the stream from the reader.
                            if (obj.IsIndirect())
                            {
                                iTextSharp.text.pdf.PdfDictionary tg = (iTextSharp.text.pdf.PdfDictionary)iTextSharp.text.pdf.PdfReader.GetPdfObject(obj);
                                {
                                    iTextSharp.text.pdf.PdfName type = (iTextSharp.text.pdf.PdfName)iTextSharp.text.pdf.PdfReader.GetPdfObject(tg.Get(iTextSharp.text.pdf.PdfName.Subtype));

                                    // check to see if we have a jpeg in an image
                                    if (iTextSharp.text.pdf.PdfName.Image.Equals(type))
                                    {
                                        int xrefIdx = Convert.ToInt32(((iTextSharp.text.pdf.PrIndirectReference)obj).Number.ToString(CultureInfo.InvariantCulture));
                                        iTextSharp.text.pdf.PdfObject pdfObj = reader.GetPdfObject(xrefIdx);
                                        iTextSharp.text.pdf.PdfStream pdfStrem = (iTextSharp.text.pdf.PdfStream)pdfObj;
                                        // Raw bytes are the stream data with no filters applied.
                                        // Image.FromStream can load them directly only when they
                                        // already form a complete image file, for example JPEG
                                        // data; otherwise it throws and the exception reaches the
                                        // caller.
                                        byte[] bytes = iTextSharp.text.pdf.PdfReader.GetStreamBytesRaw((iTextSharp.text.pdf.PrStream)pdfStrem);

                                        if (bytes != null)
                                        {
                                            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream(bytes))
                                            {
                                                memStream.Position = 0;
                                                System.Drawing.Image img = System.Drawing.Image.FromStream(memStream);
                                                System.Drawing.Image imm = System.Drawing.Image.FromStream(memStream);
                                                // must save the file while stream is open.
                                                if (!Directory.Exists(outputPath))
                                                    Directory.CreateDirectory(outputPath);

                                                // Files are named "<page>.jpg" inside outputPath, so
                                                // a second call with the same folder replaces files
                                                // with the same page number.
                                                string path = Path.Combine(outputPath, string.Format("{0}.jpg", pageNumber));

                                                EncoderParameters parameters = new EncoderParameters(1);
                                                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (byte)0);
                                                ImageCodecInfo jgpEncoder = GetImageEncoder("JPEG");

                                                img.Save(path, jgpEncoder, parameters);
                                                // Stops scanning this page's XObjects after the
                                                // first saved image.
                                                break;
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            catch
            {
                throw;
            }
            finally
            {
                reader.Close();
                raf.Close();
            }
        }

        /// <summary>
        /// Uppercases imageType and compares it with each installed encoder's FormatDescription,
        /// such as "JPEG". It returns null when no encoder matches.
        /// </summary>
        public static ImageCodecInfo GetImageEncoder(string imageType)
        {
            imageType = imageType.ToUpperInvariant();
            foreach (ImageCodecInfo ici in ImageCodecInfo.GetImageEncoders())
            {
                if (ici.FormatDescription == imageType) {
                    return ici;
                }
            }
            return null;
        }
    }
}
