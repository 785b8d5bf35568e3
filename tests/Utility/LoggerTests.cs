using System;
using System.IO;
using EventLoggerAndDebug;
using Xunit;

namespace Tests.Utility
{
    public class LoggerTests
    {
        [Fact]
        public void LogIsWrittenToTheFileGivenToCreateInstance()
        {
            string path = Path.Combine(Path.GetTempPath(), "histra-log-" + Guid.NewGuid(), "logGUI.txt");
            Logger.CreateInstance(path);
            Logger.Log("UserName=Demo", DebugLevel.Status);
            Logger.Log(new InvalidOperationException("boom"), "Error in Test", DebugLevel.Errore);
            // Log lines are written by a writer thread; it is stopped before the file is read so
            // all lines are there.
            UtilityLibrary.IO.TextWriterManager.StopThreadWriter();

            string text = File.ReadAllText(path);
            Assert.Equal(path, Logger.PathLogTextFile);
            Assert.Contains("[Status] UserName=Demo", text);
            // DebugLevel.Errore is written as "[Error]".
            Assert.Contains("[Error] Error in Test", text);
            Assert.Contains("InvalidOperationException: boom", text);
            File.Delete(path);
        }

        [Fact]
        public void UndoAndRedoSwapTheCollectionsAndReportTheSteps()
        {
            var undone = new System.Collections.Generic.List<int>();
            UndoRedoOperations.AddRedoEventHandler onRedo = (key, val) => undone.Add(key);
            UndoRedoOperations.AddRedoEvent += onRedo;
            // The first function gives the value after undo, the second the value after redo.
            int key1 = UndoRedoOperations.Add("set 2", c => 1, c => 2);
            string model = "state 2";
            int key2 = UndoRedoOperations.Add("rename", c => "state 2", c => "state 3");
            model = "state 3";

            Assert.Equal(key2, UndoRedoOperations.GetUndoLastKey());
            UndoRedoOperations.ExecuteLastUndo(ref model);
            Assert.Equal("state 2", model);
            Assert.Equal(key1, UndoRedoOperations.GetUndoLastKey());
            Assert.Equal(key2, UndoRedoOperations.GetRedoLastKey());
            UndoRedoOperations.ExecuteLastRedo(ref model);
            Assert.Equal("state 3", model);
            // After the only undone step is redone, the redo list is empty and reports key 0.
            Assert.Equal(0, UndoRedoOperations.GetRedoLastKey());
            // The event fired once, when the undo moved key2 to the redo list; the redo raised
            // none.
            Assert.Equal(new[] { key2 }, undone);
            // The event is static, so the handler is removed to keep other tests from adding to
            // this list.
            UndoRedoOperations.AddRedoEvent -= onRedo;
        }
    }
}
