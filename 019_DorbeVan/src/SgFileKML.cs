/*
 * Writes a KML document. Rows are gathered in memory through AddEntity. Serialize then opens the
 * file and writes a fixed XML header with one Document and Folder, the rows in insertion order,
 * and the closing tags. The outcome comes back as a SerializeStatus, with any failure text in
 * CsError. Rows are kept after Serialize, so a second call writes the same rows again, plus any
 * added since.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DorbeVan
{
    class SgFileKML
    {
        //----------------------------------------------------------------
        //  Result of serialize procedure
        public enum SerializeStatus
        {
            /// <summary>
            /// Every member is negative, success included, so callers must compare against
            /// SERIALIZED rather than test the sign.
            /// </summary>
            ERROR = -1,
            CLOSE_ERROR = -10,
            INVALID_ARGS = -9,
            SERIALIZED = -8
        };
        //----------------------------------------------------------------

        public string CsFileName;

        /// <summary>
        /// Opened anew by each Serialize through Create. It is closed at the end, or disposed when
        /// a row write fails.
        /// </summary>
        private StreamWriter stream;

        private string m_csError;
        public string CsError { get { return m_csError; } }

        private List<string> m_cRows = new List<string>();
        public List<string> CRows { get { return m_cRows; } }

        //================================================================
        // public SgFileKML()
        //----------------------------------------------------------------
        public SgFileKML()
        {

        }

        //================================================================
        // public SgFileKML(string csFileName)
        //----------------------------------------------------------------
        public SgFileKML(string csFileName)
        {
            this.CsFileName = csFileName;
        }

        //================================================================
        // private bool Create()
        //----------------------------------------------------------------
        private bool Create()
        {
            // A null or empty name is rejected before any file access.
            if (String.IsNullOrEmpty(this.CsFileName))
            {
                this.m_csError = "csFileName is null";
                return false;
            }

            try
            {
                // Opens with append set to false, so an existing file is overwritten. Constructor
                // exceptions, such as a missing folder or denied access, become a false result
                // with the message kept.
                this.stream = new StreamWriter(this.CsFileName, false);
                return true;
            }
            catch (Exception exc)
            {
                this.m_csError = exc.Message;
                return false;
            }
        }

        //================================================================
        // public void AddEntity(IKMLEntEquiv IKMLEntity)
        //----------------------------------------------------------------
        public void AddEntity(IKMLEntEquiv IKMLEntity)
        {
            // The KML text is taken now, so the entity is not consulted again during Serialize.
            this.m_cRows.Add( IKMLEntity.GetKmlEquivString());
        }

        /// <summary>
        /// Add a custom string
        /// </summary>
        public void AddEntity(String csCustomEnt)
        {
            // Stored as given; it must already be KML markup that fits inside the Folder element.
            this.m_cRows.Add(csCustomEnt);
        }

        //================================================================
        // public SerializeStatus Serialize()
        //----------------------------------------------------------------
        public SerializeStatus Serialize()
        {
            if (!this.Create())
            {
                // Both Create failures, an empty name and an open error, are reported as
                // INVALID_ARGS.
                return SerializeStatus.INVALID_ARGS;
            }

            bool bStatus = true;

            // The header writes sit outside any try block, so an I/O exception here reaches the
            // caller instead of becoming a status.
            this.stream.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n"+
                             "<kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\">\n");
            this.stream.Write("<Document>\n<name>DorbeVan exporter</name>\n");
            this.stream.Write("<description>File created with DorbeVan</description>\n\n");
            this.stream.Write("<Folder>\n<name>Root</name>\n<description>Dwg entities</description>\n<open>1</open>\n\n");

            foreach (string csEntitie in this.m_cRows)
            {
                try
                {
                    this.stream.Write(csEntitie);
                }
                catch (Exception exc)
                {
                    this.m_csError = exc.Message;
                    bStatus = false;
                }

                // Stops at the first failing row and disposes the stream, so the file is left
                // without its closing tags.
                if (!bStatus)
                {
                    this.stream.Dispose(); return SerializeStatus.ERROR;
                }
            }

            this.stream.Write("\n</Folder>\n</Document>\n</kml>");

            try
            {
                // A flush or close failure returns CLOSE_ERROR even though earlier writes have
                // already run.
                this.stream.Flush();
                this.stream.Close();
            }
            catch (Exception exc)
            {
                this.m_csError = exc.Message;
                return SerializeStatus.CLOSE_ERROR;
            }

            return SerializeStatus.SERIALIZED;
        }
    }
}
