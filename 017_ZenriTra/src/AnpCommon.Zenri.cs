using System.IO;

namespace ZenriTra
{
  public partial class AnpCommon
  {
    // esito delle richieste all'utente (selezioni, prompt)
    public enum StatusInput
    {
      OK = 0,
      Cancel = 1,
      Error = 2,
      None = 3
    }

    public const StatusInput Ret_OK = StatusInput.OK;

    // tavolozze dei colori per la vista delle nuvole di punti di progetto
    public enum EProjectProintViewColorMap
    {
      Grayscale,
      Inferno
    }

    /// <summary>
    /// Cartella Analist dentro LocalFolderPath, creata se manca.
    /// </summary>
    public static string LocalAnalistFolderPath
    {
      get
      {
        string cPath = LocalFolderPath + @"\Analist";
        if (!Directory.Exists(cPath))
          Directory.CreateDirectory(cPath);
        return cPath;
      }
    }

    private static int m_nImageGoogleId = -1;

    /// <summary>
    /// Numero dell'ultima immagine di Google Earth salvata; alla prima lettura parte dal primo numero libero
    /// della cartella delle immagini (GetImageGoogleId), così l'incremento non sovrascrive file esistenti.
    /// </summary>
    public static int ImageGoogleId
    {
      get
      {
        if (m_nImageGoogleId < 0)
          m_nImageGoogleId = GetImageGoogleId() - 1;
        return m_nImageGoogleId;
      }
      set { m_nImageGoogleId = value; }
    }
  }
}
