/*
 * Holds shared constants naming a registry key path and the serial value name inside it, plus a
 * static, writable LastError string.
 */
using LicUtility;
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace ZenriTra.Class.Service
{
    public class AnpServiceUtility
    {
        public const string ANLIC_KEY = @"SOFTWARE\Melbelix Group\Serial\CurrentVersion";
        public const string KEY_CODE_SERIAL = "QSerial";
        public static string LastError;
    }
}
