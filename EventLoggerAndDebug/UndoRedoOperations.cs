using System;
using System.Collections.Generic;

namespace EventLoggerAndDebug
{
    /// <summary>
    /// Undo and redo stacks of model edits. Each step has a key (from 1; 0 means "none"), a
    /// description shown in the menus and two functions that take the model collections and give
    /// them back as they were before (undo) or after (redo) the edit. AddUndoEvent/AddRedoEvent
    /// tell the menus of each step pushed on a stack; a key of -1 tells that the stack was
    /// cleared.
    /// </summary>
    public static class UndoRedoOperations
    {
        public delegate void AddUndoEventHandler(int key, string val);

        public delegate void AddRedoEventHandler(int key, string val);

        public static event AddUndoEventHandler AddUndoEvent;

        public static event AddRedoEventHandler AddRedoEvent;

        private class Step
        {
            public int Key;
            public string Description;
            public Func<object, object> Undo;
            public Func<object, object> Redo;
        }

        private static readonly Stack<Step> _undo = new Stack<Step>();
        private static readonly Stack<Step> _redo = new Stack<Step>();
        private static int _lastKey;

        /// <summary>
        /// Records an edit just made. A new edit makes the redo stack obsolete, so it is cleared.
        /// </summary>
        public static int Add(string description, Func<object, object> undo, Func<object, object> redo)
        {
            var step = new Step { Key = ++_lastKey, Description = description, Undo = undo, Redo = redo };
            _undo.Push(step);
            if (_redo.Count > 0)
            {
                _redo.Clear();
                AddRedoEvent?.Invoke(-1, "");
            }
            AddUndoEvent?.Invoke(step.Key, description);
            return step.Key;
        }

        public static int GetUndoLastKey()
        {
            return _undo.Count == 0 ? 0 : _undo.Peek().Key;
        }

        public static int GetRedoLastKey()
        {
            return _redo.Count == 0 ? 0 : _redo.Peek().Key;
        }

        /// <summary>Undoes the last step on collections and moves it to the redo stack.</summary>
        public static void ExecuteLastUndo<T>(ref T collections)
        {
            if (_undo.Count == 0) return;
            Step step = _undo.Pop();
            collections = (T)step.Undo(collections);
            _redo.Push(step);
            AddRedoEvent?.Invoke(step.Key, step.Description);
        }

        /// <summary>Redoes the last undone step on collections and moves it back to the undo stack.</summary>
        public static void ExecuteLastRedo<T>(ref T collections)
        {
            if (_redo.Count == 0) return;
            Step step = _redo.Pop();
            collections = (T)step.Redo(collections);
            _undo.Push(step);
            AddUndoEvent?.Invoke(step.Key, step.Description);
        }
    }
}
