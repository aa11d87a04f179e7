/*
 * Holds small helpers for checking an e-mail with a regular expression, picking a file name not
 * yet on disk, showing a file in Explorer, and sizing drawing annotations from the active AutoCAD
 * view. It also has a disposable wait cursor that puts back the previous cursor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using ADWindows = System.Windows.Forms;

namespace Norrimex.Class.Utility
{
  public static class Utilities
  {
    public static String GetRegExprEmail()
    {
      return @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@" +
              @"(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?";
    }

    public static bool IsValidEmail(string csText)
    {
      //If no entered e-mail
      if (String.IsNullOrEmpty(csText))
        return false;

      try
      {
        String lcRegExprEmail = GetRegExprEmail();
        // The pattern is unanchored and case-insensitive, so a match anywhere in the text is
        // enough. Any exception thrown while matching yields false.
        if (Regex.IsMatch(csText, lcRegExprEmail, RegexOptions.IgnoreCase))
          return true;
      }
      catch
      {
        return false;
      }

      return false;
    }

    public static String GetUniqueFileName(String directory, String baseName, String extension = ".dat")
    {
      String csFile = Path.Combine(directory, baseName + extension);
      int lnIdx = 1;

      // Numbering starts at 1 with no separator: if report.dat exists, report1.dat is tried, then
      // report2.dat, and so on until a free name is found.
      while (File.Exists(csFile))
      {
        csFile = Path.Combine(directory, baseName + lnIdx + extension);
        lnIdx++;
      }

      return csFile;
    }

    public static void OpenShell(string filePath)
    {      
      // The /select switch opens Explorer on the containing folder with the file highlighted. The
      // quotes keep a path with spaces as one argument.
      ProcessStartInfo startInfo = new ProcessStartInfo
      {
        FileName = "explorer.exe",
        Arguments = "/select,\"" + filePath + "\"",
        UseShellExecute = true
      };

      Process.Start(startInfo);
    }
  }

  public static class ViewportHelper
  {
    public static ViewportParams GetViewportParams()
    {
      // 1. Ottieni l'altezza della vista corrente
      double viewHeight = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetCurrentView().Height;

      // 2. Calcola le proporzioni
      double textHeight = viewHeight * 0.02;
      // Both sizes are fixed fractions of the current view height, so they follow the zoom. For
      // example, a view 500 units tall gives text height 10 and radius 5.
      double radius = viewHeight * 0.01;

      // 3. Ritorna l'oggetto con i dati
      return new ViewportParams
      {
        TextHeight = textHeight,
        Radius = radius,
        ScaleFactor = viewHeight
      };
    }
  }

  public class WaitCursor : IDisposable
  {
    private ADWindows.Cursor m_cursorOld;
    private bool _disposedValue;

    public WaitCursor()
    {
      m_cursorOld = System.Windows.Forms.Cursor.Current;
      System.Windows.Forms.Cursor.Current = ADWindows.Cursors.WaitCursor;
    }

    public void Dispose()
    {      
      Dispose(disposing: true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // The saved cursor is restored only on the first Dispose; later calls do nothing.
      if (!_disposedValue)
      {
        System.Windows.Forms.Cursor.Current = m_cursorOld;
      }

      _disposedValue = true;
    }
  }
}
