/*
 * Sets up one log4net logger that writes to a size-rolled file and offers static wrappers for each
 * log level. InitLogManager must run first: it builds a RollingFileAppender with an
 * IndentationPatternLayout, attaches it to the logger named "MapGlobalLog" and stores that logger
 * in the static field that every wrapper checks; until then the wrappers throw. The layout adds an
 * %indentation keyword to its pattern and sends each record through an IndentationWriter, which
 * buffers the pieces, measures the text written before the marker and indents continuation lines
 * of multi-line messages and exceptions by that width, at most 20 spaces.
 */
#region MPLogManager Class

using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using Utility;
using Utility.Status;
using log4net;
using log4net.Core;
using log4net.Appender;
using log4net.Layout;
using log4net.Util;
using log4net.Repository.Hierarchy;

namespace Melbelix.RTK.Managers
{
    public class MPLogManager
    {
        #region Members
        /// <summary>
        /// Null until InitLogManager succeeds; every wrapper treats a null value as "logging not
        /// set up".
        /// </summary>
        private static ILog m_cGlobalLogManager;
        #endregion

        #region Properties

        private static ILog m_cLogManager
        {
            get { return m_cGlobalLogManager; }
        }
        #endregion  

        #region Public static Methods

        /// <summary>
        /// Picks the appender's file locking model; Exclusive is 0 and is also the parameter
        /// default.
        /// </summary>
        public enum LockingMode
        {
            Exclusive = 0,
            Minimal,
            InterProcess
        }

        /// <summary>
        /// funcion por la que se inicializa el manejo de logs
        /// </summary>
        /// <param name="csPathFileLog">Este parametro es el nombre del archivo a generar</param>
        /// <param name="csMaximumFileSize">Este parametro puede ser, e.g "1MB"</param>
        /// <param name="cLockingMode"> Default value: Exclusive</param>
        public static eStatus InitLogManager(string csPathFileLog, string csMaximumFileSize, Level cLevel = null, LockingMode cLockingMode = LockingMode.Exclusive)
        {
            // A null or empty path returns PacketEmpty and leaves the logger unset, so later
            // wrapper calls still throw.
            if (string.IsNullOrEmpty(csPathFileLog))
            { return eStatus.PacketEmpty; }

            // Without a level the appender's threshold lets every event through.
            if (cLevel == null)
            {
                cLevel = Level.All;
            }

            // Rolls by size: once the file reaches MaximumFileSize (a log4net size string such as
            // "1MB") it is renamed and a new one started, keeping up to 5 backups, while
            // StaticLogFileName keeps the active file under csPathFileLog.
            var cRollingfileAppender = new RollingFileAppender
            {
                File = csPathFileLog,
                Name = "LogFileAppender",
                AppendToFile = true,
                RollingStyle = RollingFileAppender.RollingMode.Size,
                MaxSizeRollBackups = 5,
                MaximumFileSize = csMaximumFileSize,
                StaticLogFileName = true,
                Threshold = cLevel,
                Layout = new IndentationPatternLayout("[%date{yyyy.MM.dd HH:mm:ss.fff}][%level]: %indentation%message %indentation%exception%newline")

            };

            // Exclusive has no case, so the appender keeps its default locking model.
            switch (cLockingMode)
            {
                case LockingMode.Minimal: cRollingfileAppender.LockingModel = new FileAppender.MinimalLock(); break;
                case LockingMode.InterProcess: cRollingfileAppender.LockingModel = new FileAppender.InterProcessLock(); break;
            }
            // Applies the properties set above; it must come after them and before the appender is
            // attached.
            cRollingfileAppender.ActivateOptions();
                       
            // log4net returns the same logger for the same name, so each further call to
            // InitLogManager adds one more appender to it.
            m_cGlobalLogManager = LogManager.GetLogger("MapGlobalLog");


            // The cast to the hierarchy Logger is what gives access to AddAppender.
            var cLogger = ((Logger)m_cGlobalLogManager.Logger);

            cLogger.AddAppender(cRollingfileAppender);
            // Marks the repository as configured, since the appender was added in code and not
            // through a configuration file.
            cLogger.Repository.Configured = true;

            return eStatus.OK;
        }
        /// <summary>
        /// Before initialization the given exception is rethrown instead of a NotInitialize error;
        /// afterwards it is logged at Error with the message "Exception".
        /// </summary>
        public static void WriteLogException(Exception cException)
        {
            if (m_cLogManager == null)
            {
                throw cException;
            }
            m_cLogManager.Error("Exception", cException);
        }
        /// <summary>
        /// Behaves like Info(string): before InitLogManager it throws a NotInitialize error.
        /// </summary>
        public static void WriteLogInfo(String csInfo)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Error: " + eStatus.NotInitialize.ToString());
            }
            m_cLogManager.Info(csInfo);
        }
        public static void Debug(string csMessage)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Error: " + eStatus.NotInitialize.ToString());
            }
            m_cLogManager.Debug(csMessage);
        }
        public static void Debug(object cObject)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Error: " + eStatus.NotInitialize.ToString());
            }
            m_cLogManager.Debug(cObject);
        }
        public static void Info(string csMessage)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Error: " + eStatus.NotInitialize.ToString());
            }
            m_cLogManager.Info(csMessage);
        }
        public static void Info(object cObject)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Error: " + eStatus.NotInitialize.ToString());
            }
            m_cLogManager.Info(cObject);
        }
        public static void Warn(string csMessage)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Error: " + eStatus.NotInitialize.ToString());
            }

            m_cLogManager.Warn(csMessage);
        }
        public static void Warn(object cObject)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Error: " + eStatus.NotInitialize.ToString());
            }
            m_cLogManager.Warn(cObject);
        }
        public static void Error(string csMessage)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Error: " + eStatus.NotInitialize.ToString());
            }

            m_cLogManager.Error(csMessage);
        }
        /// <summary>
        /// Like WriteLogException: without a logger the passed exception itself is thrown.
        /// </summary>
        public static void Error(Exception cException)
        {
            if (m_cLogManager == null)
            {
                throw cException;
            }

            m_cLogManager.Error("Exception", cException);
        }
        public static void Error(string csMessage, Exception cException)
        {
            if (m_cLogManager == null)
            {
                throw cException;
            }

            m_cLogManager.Error(csMessage, cException);
        }
        public static void Error(object cObject)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Error: " + eStatus.NotInitialize.ToString());
            }
            m_cLogManager.Error(cObject);
        }
        public static void Fatal(string csMessage)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Fatal: " + eStatus.NotInitialize.ToString());
            }
            m_cLogManager.Fatal(csMessage);
        }
        /// <summary>
        /// Unlike the Error overloads taking an exception, this throws a NotInitialize error and
        /// not cException when no logger exists.
        /// </summary>
        public static void Fatal(string csMessage, Exception cException)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Fatal: " + eStatus.NotInitialize.ToString());
            }

            m_cLogManager.Fatal(csMessage, cException);
        }
        public static void Fatal(Exception cException)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Error: " + eStatus.NotInitialize.ToString());
            }

            m_cLogManager.Fatal("Exception", cException);
        }
        public static void Fatal(object cObject)
        {
            if (m_cLogManager == null)
            {
                throw new Exception("Fatal: " + eStatus.NotInitialize.ToString());
            }
            m_cLogManager.Fatal(cObject);
        }
        #endregion  
    }
    /// <summary>
    /// Writes nothing; its place in the converter chain marks where IndentationPatternLayout.Format
    /// fixes the indentation width.
    /// </summary>
    internal class IndentationPatternConverter : PatternConverter
    {
        public override void Convert(System.IO.TextWriter writer, object state) { }
    }
    internal class IndentationPatternLayout : PatternLayout
    {
        /// <summary>
        /// First converter of the chain parsed in ActivateOptions; while it is null, Format writes
        /// nothing.
        /// </summary>
        private PatternConverter m_head;
        public IndentationPatternLayout() { }

        public IndentationPatternLayout(string pattern) : base(pattern) { }

        public override void Format(System.IO.TextWriter writer, LoggingEvent loggingEvent)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (loggingEvent == null)
            {
                throw new ArgumentNullException("loggingEvent");
            }
            PatternConverter patternConverter = m_head;
            // A new writer for each record, so buffered text and indentation never carry over
            // between events.
            IndentationWriter indentationWriter = new IndentationWriter(writer);
            while (patternConverter != null)
            {
                // The width is measured before the marker formats, so it covers everything written
                // ahead of it.
                if (patternConverter is IndentationPatternConverter)
                {
                    indentationWriter.SetIndentation();
                }
                patternConverter.Format(indentationWriter, loggingEvent);
                patternConverter = patternConverter.Next;
            }
            // Nothing reaches the real writer until this call.
            indentationWriter.Finish();
        }

        /// <summary>
        /// Registers "indentation" as a conversion keyword mapped to IndentationPatternConverter
        /// before parsing ConversionPattern, so %indentation in the pattern becomes a marker
        /// converter.
        /// </summary>
        public override void ActivateOptions()
        {

            PatternParser parser = CreatePatternParser(ConversionPattern);
            ConverterInfo info = new ConverterInfo();
            info.Name = "indentation";
            info.Type = typeof(IndentationPatternConverter);
            parser.PatternConverters.Add("indentation", info);
            m_head = parser.Parse();
            // False tells log4net that this layout renders the exception itself through the
            // pattern's %exception, so the appender does not write it a second time.
            IgnoresException = false;

        }
    }
    /// <summary>
    /// Holds a record's text in memory so continuation lines can be indented once the width is
    /// known.
    /// </summary>
    internal class IndentationWriter : TextWriter
    {
        private TextWriter writer;
        private int indentation;
        /// <summary>
        /// Buffered pieces; within one Write, every piece after the first begins with a newline.
        /// </summary>
        private List<string> lines = new List<string>();

        public IndentationWriter(TextWriter writer)
        {
            this.writer = writer;
        }

        public override Encoding Encoding
        {
            get
            {
                return writer.Encoding;
            }
        }

        /// <summary>
        /// Example: Write("a" + NewLine + "b") adds "a" and NewLine + "b"; Write(NewLine) adds ""
        /// and NewLine.
        /// </summary>
        public override void Write(string value)
        {
            string[] newLines = value.Split(new string[] { Environment.NewLine },
                StringSplitOptions.None);
            for (int i = 0; i < newLines.Length; i++)
            {
                if (i > 0)
                    newLines[i] = Environment.NewLine + newLines[i];
            }
            lines.AddRange(newLines);
        }

        /// <summary>
        /// Every piece except the last gets spaces after each of its newlines. The trailing newline
        /// from %newline is the last piece, so the next record starts unindented. With width 20,
        /// pieces "x", NewLine + "y", "", NewLine come out as x, newline, 20 spaces, y, newline.
        /// </summary>
        public void Finish()
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i];
                if (i < lines.Count - 1)
                {
                    line = lines[i].Replace(Environment.NewLine,
                        Environment.NewLine + new string(' ', indentation));
                }
                writer.Write(line);
            }
            lines.Clear();
        }

        /// <summary>
        /// Goes through Write, so the added newline is split like any other.
        /// </summary>
        public override void WriteLine(string value)
        {
            Write(value + Environment.NewLine);
        }

        /// <summary>
        /// Adds the lengths of buffered pieces to the current width, stopping once it passes 20,
        /// then caps it at 20. With this pattern, "[" (1) plus the 23-character date already gives
        /// 24, so the first marker sets 20; the second marker starts at 20, adds "[" to reach 21
        /// and is capped back to 20.
        /// </summary>
        public void SetIndentation()
        {
            foreach (string line in lines)
            {
                if (indentation > 20)
                {
                    break;
                }
                indentation += line.Length;

            }
            if (indentation > 20)
            {
                indentation = 20;
            }
        }
    }
}
#endregion  
