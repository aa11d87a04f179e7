/*
 * Looks up provinces and municipalities in two semicolon-separated text files embedded as
 * resources in the executing assembly. Each method opens the resource again and scans it line by
 * line, and nothing is cached between calls. Province lines are read as code;name, and
 * municipality lines as province code;name;municipality code. GetProvinciaFromComune chains two
 * scans: first it finds the municipality, then the province whose code matches it. Failures are
 * reported through a false or empty return value, and two of the methods also show the exception
 * text in a message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ReMap
{
    public static class ProvinceComuniProcedures
    {
      public static bool GetProvince(out List<AnData> cProvince)
      {
        cProvince = new List<AnData>();
        StreamReader readFile = null;

        try
        {
          // If the resource name is not found, GetManifestResourceStream returns null and the
          // StreamReader constructor throws, which the catch turns into false.
          Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ReMap.Class.province.txt");
          readFile = new StreamReader(stream);

          string line;
          while ((line = readFile.ReadLine()) != null)
          {
            string[] campi = line.Split(';');
            // A line without a semicolon makes campi[1] throw, which aborts the whole load with
            // false and leaves a partial list in the out parameter.
            AnData item = new AnData(campi[1], campi[0]);
            cProvince.Add(item);
          }
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message);
          return false;
        }
        finally
        {
          if (readFile != null)
            readFile.Close();
        }

        return true;
      }

      public static bool GetComuni(string csSiglaProv, out List<AnData> cComuni)
      {
        StreamReader readFile = null;
        cComuni = new List<AnData>();

        try
        {
          Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ReMap.Class.comuni.txt");
          readFile = new StreamReader(stream);
          string line;

          while ((line = readFile.ReadLine()) != null)
          {
            string[] campi = line.Split(';');
            // Only lines with exactly three fields are taken.
            if (campi.Length != 3)
              continue;

            // A null or empty province code disables the filter and returns every municipality.
            if (!String.IsNullOrEmpty(csSiglaProv) && csSiglaProv != campi[0])
              continue;
          
            AnData item = new AnData(campi[1], campi[2], campi[0]);
            cComuni.Add(item);
          }
        }
        catch
        {
          return false;
        }
        finally
        {
          readFile.Close();
        }

        return true;
      }

      public static string GetComuneByCode(string csCode, string csCodeSez)
      {
        StreamReader readFile = null;

        // The municipality code and the section code are concatenated and compared as one string
        // against the third column.
        string key = csCode + csCodeSez;

        try
        {
          Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ReMap.Class.comuni.txt");
          readFile = new StreamReader(stream);
          string line;
          while ((line = readFile.ReadLine()) != null)
          {
            string[] campi = line.Split(';');
            // The match is exact and case-sensitive, and the first matching line wins.
            if (key != campi[2])
              continue;

            // Returns the name column. If no line matches, or an exception occurs, the result is
            // an empty string.
            return campi[1];
          }
        }
        catch
        {
          return "";
        }
        finally
        {
          readFile.Close();
        }

        return "";
      }

      public static bool GetComuneFromCode(string csCode, out AnData cComune)
      {
        StreamReader readFile = null;
        cComune = null;

        try
        {
          Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ReMap.Class.comuni.txt");
          readFile = new StreamReader(stream);
          string line;
          while ((line = readFile.ReadLine()) != null)
          {
            string[] campi = line.Split(';');
            // Unlike GetComuneByCode, this compares the code alone, with no section appended.
            if (csCode != campi[2])
              continue;

            cComune = new AnData(campi[1], campi[2], campi[0]);
            return true;
          }
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message);
          return false;
        }
        finally
        {
          readFile.Close();
        }

        return false;
      }

      public static bool GetProvinciaFromComune(string csCodeComune, out AnData cProvincia)
      {
        cProvincia = null;
        AnData aProvincia;

        // If the municipality is not found, false is returned and cProvincia stays null.
        bool Ok = GetComuneFromCode(csCodeComune, out aProvincia);
        if (!Ok)
          return false;

        StreamReader readFile = null;
        try
        {
          Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ReMap.Class.province.txt");
          readFile = new StreamReader(stream);
          string line;
          while ((line = readFile.ReadLine()) != null)
          {
            string[] campi = line.Split(';');
            // The province code column is compared with Value2 of the municipality found above.
            if (campi[0] != aProvincia.Value2.ToString())
              continue;

            cProvincia = new AnData(campi[1], campi[0]);
            return true;
          }
        }
        catch
        {
          return false;
        }
        finally
        {
          readFile.Close();
        }

        // Reached when no province line matches, so the result is false with cProvincia still
        // null.
        return false;
      }
    }
}
