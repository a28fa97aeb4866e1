/*
 * Wraps one static log4net logger and sets up a file appender for it. init moves an oversized log
 * file to a backup name. It then adds a FileAppender with a pattern layout to the root of the
 * default repository, filtering out TranslationLogger events. closeFile and openFile release and
 * reopen the file through the first appender of the logger's repository, using the stored file
 * name.
 */
using System.IO;
using log4net.Config;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using log4net.Layout;
using log4net;
using log4net.Filter;

namespace AlraRel.iKSORIS.Common
{
    public class iKsorisLogManager
    {
        private static ILog log;
        public static string _fileName;
        private static FileAppender appender;

        static iKsorisLogManager()
        {
            // The default logger is named after this class until Create replaces it.
            log = LogManager.GetLogger(typeof(iKsorisLogManager));
        }

        public static void Create(System.Type typ)
        {
            log = LogManager.GetLogger(typ);
        }

        public static ILog Log
        {
            get { return log; }
        }

        public static void init(string fileName,string fileBackupName,long fileSizeLimit)
        {
            _fileName = fileName;
            try
            {
                FileInfo fileInfo = new FileInfo(fileName);
                // The file is moved only when it exists and is larger than the limit; for example,
                // with a limit of 1000 a file of 1500 bytes is moved, and one of 1000 bytes is
                // not.
                if (fileInfo.Exists && fileInfo.Length > fileSizeLimit)
                {
                    fileInfo.MoveTo(fileBackupName);
                }
            }

            catch
            {
                // The exception is rethrown unchanged, but the finally block still sets up the
                // appender first.
                throw;
            }
            finally
            {

                PatternLayout patternLayout = new PatternLayout("%newline %date [%thread] (%file:%line) %-5level %logger %newline %message");

                appender = new FileAppender();
                appender.Layout = patternLayout;
                appender.File = fileName;

                LoggerMatchFilter filter = new LoggerMatchFilter();
                filter.LoggerToMatch = "TranslationLogger";
                // With AcceptOnMatch false, events from the logger named TranslationLogger are
                // denied, and all others pass on.
                filter.AcceptOnMatch = false;
                filter.ActivateOptions();

                appender.AddFilter(filter);

                appender.ActivateOptions();

                Hierarchy hier = log4net.LogManager.GetRepository() as Hierarchy;
                hier.Root.AddAppender(appender);

                BasicConfigurator.Configure(hier);
            }
        }

        public static void WriteLog(string message)
        {
            // Every message is written at Debug level.
            log.Debug(message);
        }

        //-- zamyka udostępnianie i z powrotem otwiera udostępnienie ---------------------
        public static void closeFile()
        {
            ((FileAppender)log.Logger.Repository.GetAppenders().GetValue(0)).LockingModel.CloseFile();
        }

        /// <summary>
        /// Assumes the first appender is a FileAppender. Setting File again and calling
        /// ActivateOptions reopens it at _fileName.
        /// </summary>
        public static void openFile()
        {
            log4net.Appender.IAppender[] appenders = log.Logger.Repository.GetAppenders();
            ((FileAppender)appenders.GetValue(0)).File = _fileName;
            ((FileAppender)appenders.GetValue(0)).ActivateOptions();
        }
    }
}
