/*
 * Extracts the raster images of a PDF with the TET library, returning either the encoded bytes of
 * an image or the base name of image files written under an output base name. ExtractImage takes
 * one or two arguments: the input PDF and an optional output base name, which otherwise defaults
 * to the input path. It opens each page with page granularity, walks the images TET reports on it,
 * and reads each image's size through pCOS paths. It returns 0 on success and 2 on a bad argument
 * count, a document that fails to open, or any exception.
 */
using System.Text;
using System.IO;
using TET_dotnet;

namespace Analist
{
    internal class AnPdfMng
    {
        /// <summary>
        /// With more than one image, the out values describe the last one processed, since each
        /// image overwrites dWidth, dHeight and either imagedata or csFileName.
        /// </summary>
        public static int ExtractImage(string[] args, int inmemory, out double dWidth, out double dHeight, out string csFileName, out byte[] imagedata)
        {
            dWidth = 0;
            dHeight = 0;
            csFileName = "";
            imagedata = null;

            // base options (applied to all documents and pages):
            string searchpath = "searchpath={../data ../../data}";
            string username = "";
            string pageopts = "granularity=page";
            string imageopts;

            string tetoutfile;
            string ext;

            Encoding utftype = new UnicodeEncoding(false, true);
            byte[] preamble = utftype.GetPreamble();
            ext = ".txt";


            // With args {"plan.pdf"} the base name is plan.pdf, so the stream below creates
            // plan.pdf.txt and images are written as plan.pdf_p1_0, plan.pdf_p1_1 and so on.
            if (args.Length < 1 || args.Length > 2)
            {
                return 2;
            }
            else if (args.Length == 1)
            {
                tetoutfile = args.GetValue(0).ToString();
            }
            else
            {
                tetoutfile = args.GetValue(1).ToString();
            }

            FileStream fileStream = File.Create((tetoutfile + ext).ToString());
            // TetLib API instance:
            TET tet = new TET();

            // The finally block closes the stream and disposes TET on every exit, including the
            // return 2 paths inside the try.
            try
            {
                tet.option = searchpath;

                // open input document
                int doc = tet.open_document(args.GetValue(0).ToString(), username);

                if (doc == -1)
                {
                    return 2;
                }

                // loop through all pages of the document
                int npages = (int)tet.pcos_get_number(doc, "length:pages");

                int pageno;
                for (pageno = 1; pageno <= npages; pageno++)
                {
                    // prepare retrieval of page contents
                    int page = tet.open_page(doc, pageno, pageopts);
                    if (page == -1)
                        continue;

                    // loop over all images on the page
                    for (int idx = -1; tet.get_image_info(page) != -1; )
                    {
                        ++idx;
                        int width = (int)tet.pcos_get_number(doc, "images[" + tet.imageid + "]/Width");
                        int height = (int)tet.pcos_get_number(doc, "images[" + tet.imageid + "]/Height");
                        int bpc = (int)tet.pcos_get_number(doc, "images[" + tet.imageid + "]/bpc");
                        int colorspace = (int)tet.pcos_get_number(doc, "images[" + tet.imageid + "]/colorspaceid");

                        // Retrieve and save image data, using 'tet_pagenumber_imageindex' as base file name
                        dWidth = width;
                        dHeight = height;
                        if (inmemory != 0)
                        {
                            imageopts = imageopts = "compression=auto format=auto";
                            imagedata = tet.get_image_data(doc, tet.imageid, imageopts);
                        }
                        else
                        {
                            imageopts = "compression=auto format=auto filename={" + tetoutfile + "_p" + pageno + "_" + idx + "}";
                            csFileName = tetoutfile + "_p" + pageno + "_" + idx;
                            tet.write_image_file(doc, tet.imageid, imageopts);
                        }

                    }

                    /* close page */
                    tet.close_page(page);
                }

                /* All PDF objects (in particular any pages) *must* be closed
                 * before we can close the document.
                 */
                tet.close_document(doc);
            }
            catch
            {
                return 2;
            }
            finally
            {
                fileStream.Close();
                if (tet != null)
                {
                    tet.Dispose();
                }
            }

            return 0;
        }
    }
}
