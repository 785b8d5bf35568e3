using System;
using System.IO;
using System.Linq;
using DBModelManager;
using EventLoggerAndDebug;
using ModelLibrary;
using UtilityLibrary.Tipi;

namespace DBModelManager
{
    /// <summary>
    /// Progress and message events of the model file operations.
    /// </summary>
    public partial class dbModelManager
    {
        public delegate void ValueEventHandler(object sender, ValueEventArgs e);
        public delegate void MessageEventHandler(object sender, MessageEventArgs e);

        public class ValueEventArgs : EventArgs
        {
            /// <summary>Share of the operation done (0 to 1).</summary>
            public double value;
        }

        public class MessageEventArgs : EventArgs
        {
            public string Message;
        }
    }
}

namespace ModelManagement
{
    /// <summary>
    /// Session folders of new models: the working folder of a model, and the folder a wizard
    /// keeps its files in.
    /// </summary>
    public static class NewModelOperations
    {
        public static event dbModelManager.ValueEventHandler ValueEvent;

        /// <summary>
        /// Creates the session folder sessionDir (under pathSessionRoaming when relative), holding
        /// only the templates a wizard saved in pathSessionRoaming (the new model reads them);
        /// attempts is how many times a folder still in use is tried again.
        /// </summary>
        public static void InitSessionDir(string pathSessionRoaming, string sessionDir, int attempts = 1)
        {
            string dir = Path.Combine(pathSessionRoaming, sessionDir);
            CreateEmpty(dir, attempts);
            foreach (string file in Directory.Exists(pathSessionRoaming) ? Directory.GetFiles(pathSessionRoaming, "Templates*.xml") : new string[0])
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            ValueEvent?.Invoke(null, new dbModelManager.ValueEventArgs { value = 1 });
        }

        /// <summary>
        /// Creates the folder of the wizard's files under pathSessionRoaming, empty.
        /// </summary>
        public static void InitWizardSessionDir(WizardEnum wizard, string pathSessionRoaming, int attempts = 1)
        {
            CreateEmpty(Path.Combine(pathSessionRoaming, wizard.ToString()), attempts);
            ValueEvent?.Invoke(null, new dbModelManager.ValueEventArgs { value = 1 });
        }

        static void CreateEmpty(string dir, int attempts)
        {
            for (int i = 1; ; i++)
            {
                try
                {
                    if (Directory.Exists(dir))
                        Directory.Delete(dir, true);
                    Directory.CreateDirectory(dir);
                    return;
                }
                catch (IOException) when (i < attempts)
                {
                    System.Threading.Thread.Sleep(200);
                }
            }
        }
    }

    /// <summary>
    /// Writes a model to its file.
    /// </summary>
    public static class SaveModelOperations
    {
        public static event dbModelManager.ValueEventHandler ValueEvent;

        /// <summary>
        /// Writes the model to userFilePathAndName (reporting the share written through
        /// ValueEvent); the model then refers to that file and is no longer modified.
        /// </summary>
        public static void SaveModel(Model model, string sessionDirPathAbsolute, string userFilePathAndName)
        {
            ModelFile.Write(model, userFilePathAndName, v => ValueEvent?.Invoke(null, new dbModelManager.ValueEventArgs { value = v / 100 }));
            model.UserFilePathAndName = userFilePathAndName;
            if (!string.IsNullOrEmpty(sessionDirPathAbsolute))
                model.PathSessionDir = sessionDirPathAbsolute;
            model.IsModified = false;
        }
    }

    /// <summary>
    /// Reads a model from its file.
    /// </summary>
    public static partial class OpenModelOperations
    {
        public static event dbModelManager.ValueEventHandler ValueEvent;
        public static event dbModelManager.MessageEventHandler MessageEvent;

        /// <summary>
        /// Reads the model file into model, which becomes the model in use, worked in the session
        /// folder sessionDirPathAbsolute. With ignoreResults the analyses are set back to "to be
        /// executed" and the model is unlocked. Returns false, with a message, when the file is
        /// missing or is not a model file. onlySolver tells that the solver program opens it.
        /// </summary>
        public static bool OpenModel(ref Model model, string userFilePathAndName, string sessionDirPathAbsolute, bool onlySolver, bool ignoreResults)
        {
            Message("Opening model " + userFilePathAndName);
            try
            {
                ModelFile.Read(model, userFilePathAndName, v => ValueEvent?.Invoke(null, new dbModelManager.ValueEventArgs { value = v / 100 }));
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
            {
                Message(ex.Message);
                Logger.Log(ex, "Error in OpenModelOperations>OpenModel: " + ex.Message, DebugLevel.Warning);
                return false;
            }
            model.UserFilePathAndName = userFilePathAndName;
            model.PathSessionDir = sessionDirPathAbsolute;
            model.IsModified = false;
            if (ignoreResults)
            {
                model.IsLocked = false;
                foreach (var state in model.Collections.Analyses.Values.SelectMany(a => a.States.Values))
                    state.SetNotExecutedToBeExecute();
            }
            model.SetAsIstance();
            Message("Model opened: " + userFilePathAndName);
            return true;
        }

        static void Message(string message)
        {
            MessageEvent?.Invoke(null, new dbModelManager.MessageEventArgs { Message = message });
        }
    }
}
