/*
 * Downloads a zip archive over HTTP into a destination folder, extracts it there and then deletes
 * the archive, showing a cancellable progress dialog while the bytes are copied. DownloadZipFile
 * drives the flow. DownloadFile creates the folder, opens the response and the local file, and
 * hands both streams to ReadWriteStream. ReadWriteStream copies the data in 256-byte chunks and
 * updates the progress bar that the instance owns. Failures show up as message boxes and a false
 * result rather than as exceptions.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.IO;


namespace Virtual
{
    /// <summary>
    /// Each instance holds one progress dialog, created in the constructor and shown over the main
    /// form only while the copy runs.
    /// </summary>
    class RensavikDownloadMng
    {
        private RensavikProgressBar m_cProgressBar;
        private Form m_cFrmMain;

        #region constructor
        /// <summary>
        /// The dialog title is the file name placed between two resource strings. Its maximum is
        /// 100 because ReadWriteStream later passes it a percentage.
        /// </summary>
        public RensavikDownloadMng(string csFileName, Form cFrmMain)
        {
            m_cProgressBar = new RensavikProgressBar(RensavikCustomResource.lblDownload + csFileName + RensavikCustomResource.lblDownload2, RensavikCustomResource.lblDownload3, true, 100);
            m_cFrmMain = cFrmMain;
        }
        #endregion


        #region Public Method
        public bool DownloadZipFile(string csUrlFile, string csFolderDestPath)
        {
            string csZipFilePath;

            // The archive always uses the same fixed name in the destination folder, so
            // DownloadFile deletes and replaces any earlier archive at that path.
            csZipFilePath = csFolderDestPath + "\\prova.zip";
            bool bRet = this.DownloadFile(csUrlFile, csFolderDestPath, csZipFilePath);
            if (!bRet)
            {
                return false;
            }

            // Extraction runs only after a complete, uncancelled copy. The archive is then
            // removed, leaving only the extracted content.
            RensavikUtil.DecompressZip2(csZipFilePath, csFolderDestPath);
            File.Delete(csZipFilePath);
            return true;
        }
        #endregion

        #region Private Method
        private bool DownloadFile(string csUrlFile, string csFolderDestPath, string csFilePath)
        {
            WebRequest oWebRequest;
            HttpWebResponse myHttpWebResponse = null;
            Stream oWebReadStream = null;

            if (!System.IO.Directory.Exists(csFolderDestPath))
            {
                System.IO.Directory.CreateDirectory(csFolderDestPath);
            }

            try
            {
                oWebRequest = WebRequest.Create(csUrlFile);
                ((HttpWebRequest)oWebRequest).AllowWriteStreamBuffering = true;

                myHttpWebResponse = (HttpWebResponse)oWebRequest.GetResponse();

                if ((oWebReadStream = myHttpWebResponse.GetResponseStream()) != null)
                {
                    long nTotalBytes = myHttpWebResponse.ContentLength;
                    // A length of -1 means the response carried no Content-Length header. Without
                    // a total the percentage cannot be computed, so the download is refused.
                    if (nTotalBytes == -1)
                    {
                        MessageBox.Show(RensavikCustomResource.msgErrorDownload + " " + csUrlFile);
                        return false;
                    }

                    if (System.IO.File.Exists(csFilePath))
                    {
                        System.IO.File.Delete(csFilePath);
                    }

                    // The using block disposes the local file even when ReadWriteStream returns
                    // early on cancel.
                    using (var fileWriteStream = new FileStream(csFilePath, FileMode.Create, FileAccess.Write))
                    {
                        bool bRet = this.ReadWriteStream(oWebReadStream, fileWriteStream, nTotalBytes);
                        return bRet;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + System.Environment.NewLine + ex.StackTrace);
                return false;
            }
            finally
            {
                // This runs on every exit, including the returns inside the try, so the network
                // stream and the response are always closed.
                if (oWebReadStream != null)
                {
                    oWebReadStream.Close();
                }
                if (myHttpWebResponse != null)
                {
                    myHttpWebResponse.Close();
                }
            }
        }

        bool ReadWriteStream(Stream readStream, Stream writeStream, long nTotalBytes)
        {
            int Length = 256;
            Byte[] buffer = new Byte[Length];
            // The first chunk is read before the dialog appears. Each loop pass then writes a
            // chunk, reports progress and reads the next one, and the loop ends when Read returns
            // 0.
            int bytesRead = readStream.Read(buffer, 0, Length);
            double Size1MB = 1024.0 * 1024.0;

            double nTotalMb;
            // For example, 3,145,728 bytes / 1,048,576 gives a total of 3 MB, rounded to three
            // decimals.
            nTotalMb = System.Math.Round(nTotalBytes / Size1MB, 3); ;
            m_cProgressBar.Show(m_cFrmMain);

            // Write the data to the local file until there is no more data to write
            while (bytesRead > 0)
            {
                // Cancellation is checked before each write. A cancel returns false, and
                // DownloadZipFile then skips extraction.
                if (m_cProgressBar.CancelExecute)
                {
                    return false;
                }
                writeStream.Write(buffer, 0, bytesRead);


                int nPerc;
                // The percentage comes from bytes written so far, multiplied as long before the
                // integer division. For example, 1,572,864 * 100 / 3,145,728 = 50.
                nPerc = System.Convert.ToInt32(writeStream.Length * 100L / nTotalBytes);
                double nReadMb;
                nReadMb = System.Math.Round(writeStream.Length / Size1MB, 3);
                m_cProgressBar.SetSubTitle(RensavikCustomResource.lblDownload3 + nReadMb + RensavikCustomResource.lbldi + nTotalMb + " Mb" + " (" + nPerc + "%)");
                m_cProgressBar.SetProgressBarValue(nPerc);
                // DoEvents lets the dialog repaint and handle its cancel button while the copy
                // runs on the UI thread.
                System.Windows.Forms.Application.DoEvents();

                bytesRead = readStream.Read(buffer, 0, Length);
            }
            readStream.Close();
            writeStream.Close();
            m_cProgressBar.Close();
            return true;

        }
        #endregion
    }
}
