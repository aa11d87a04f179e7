using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace DorbeVan
{
    /// <summary>
    /// Classe che estende la funzionalità standard di una User Control
    /// </summary>
    public partial class DwgPitcureBoxUc : UserControl
  {
        /// <summary>
        ///  Metodo di costruzione della classe
        /// </summary>
    public DwgPitcureBoxUc()
    {
      this.InitializeComponent();
    }

        /// <summary>
        /// Getter del picture box contenuto all'interno della DwgPictureBox User Control
        /// </summary>
    public PictureBox PictureBox
    {
      get
      {
        return this.m_cPictureBox;
      }
    }

        /// <summary>
        ///  Metodo per estrarre la thumbnail dal file DWG
        /// </summary>
        /// <param name="csFilePath">Path del file DWG contenente la thumbnail</param>
    public void SetImageFromDwg(string csFilePath)
    {
      // Any failure while reading, including a short or malformed file, is swallowed, so the
      // picture box simply keeps its previous image.
      FileStream fileStream = null;
      try
      {
        if (!File.Exists(csFilePath))
        {
          return;
        }

        // FileShare.ReadWrite lets the preview be read while the drawing is still open and being
        // written by another process.
        fileStream = new FileStream(csFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        BinaryReader binaryReader = new BinaryReader(fileStream);

        //working with bitmap
        binaryReader.BaseStream.Seek(13L, SeekOrigin.Begin);
        // A 4-byte position stored at offset 13 gives where the section to check begins.
        int Position = binaryReader.ReadInt32();

        binaryReader.BaseStream.Seek(Position, SeekOrigin.Begin);

        byte[] beginSection = new byte[16]
                {
                    31,
                    (byte) 37,
                    (byte) 109,
                    (byte) 7,
                    (byte) 212,
                    (byte) 54,
                    (byte) 40,
                    (byte) 40,
                    (byte) 157,
                    (byte) 87,
                    (byte) 202,
                    (byte) 63,
                    (byte) 157,
                    (byte) 68,
                    (byte) 16,
                    (byte) 43
                };

        byte[] scannedSection = new byte[16];
        scannedSection = binaryReader.ReadBytes(16);

        // The section is only parsed when its first 16 bytes match beginSection exactly; otherwise
        // nothing is shown.
        if (beginSection.SequenceEqual(scannedSection))
        {
          uint imageAreaSize = binaryReader.ReadUInt32();
          byte entryCount = binaryReader.ReadByte();

                    int imageOffset = 0;
                    int lenght = 0;

                    bool hasImage = false;
                    bool boolBody = false;

          // entryCount gives the number of entries. Each entry starts with a type byte. Types 1 and 3
          // are followed by two ints that are skipped. Type 2 gives the offset and length of the
          // data used for the image. Any other type reads no extra bytes.
          for (int index = 1; index <= entryCount; ++index)
          {
            byte entryType = binaryReader.ReadByte();
            switch (entryType)
            {
              case 1:
                binaryReader.ReadInt32();
                binaryReader.ReadInt32();
                continue;
              case 2:
                imageOffset = binaryReader.ReadInt32();
                lenght = binaryReader.ReadInt32();
                hasImage = true;
                continue;
              case 3:
                break;
              default:
                continue;
            }
            binaryReader.ReadInt32();
            binaryReader.ReadInt32();
            boolBody = true;
          }
          // Only an entry of type 2 yields an image. If several are present, the last one wins.
          if (hasImage)
          {
            binaryReader.BaseStream.Seek(imageOffset, SeekOrigin.Begin);
            // Fourteen header bytes are put before the data read from the file. For example,
            // lenght = 1000 gives a 1014-byte buffer with the data copied from index 14.
            byte[] updatedBufferBmp = new byte[lenght + 14];
            // byte[] # read from file bitmap dwg
            updatedBufferBmp[0] = (byte) 66;
            updatedBufferBmp[1] = (byte) 77;
            updatedBufferBmp[10] = (byte) 54;
            updatedBufferBmp[11] = (byte) 4;

            // byte[] # read from file bitmap

            byte[] buffer = new byte[lenght];
            buffer = binaryReader.ReadBytes(lenght);
            buffer.CopyTo(updatedBufferBmp, 14);
            var memoryStream = new MemoryStream(updatedBufferBmp);
            // GDI+ needs the source stream to stay open for the whole life of the Bitmap, so
            // memoryStream is not disposed here.
            var bitmap = new Bitmap(memoryStream);
            this.m_cPictureBox.Image = bitmap;
          }
        }
      }
      catch
      {
      }
      finally
      {
        if (fileStream != null)
          fileStream.Close();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

        private void InitializeComponent()
    {
            this.m_cPictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_cPictureBox
            // 
            this.m_cPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_cPictureBox.Location = new System.Drawing.Point(0, 0);
            this.m_cPictureBox.Name = "m_cPictureBox";
            this.m_cPictureBox.Size = new System.Drawing.Size(150, 150);
            this.m_cPictureBox.TabIndex = 0;
            this.m_cPictureBox.TabStop = false;
            // 
            // DwgPitcureBoxUc
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_cPictureBox);
            this.Name = "DwgPitcureBoxUc";
            ((System.ComponentModel.ISupportInitialize)(this.m_cPictureBox)).EndInit();
            this.ResumeLayout(false);

    }
  }
}
