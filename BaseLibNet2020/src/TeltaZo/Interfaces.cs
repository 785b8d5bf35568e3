using System;

namespace TeltaZo
{
    /// <summary>
    /// Called by StDelayedCallback: Start when the delay has run out, Finish when the callback
    /// ends.
    /// </summary>
    public interface IDelayedCallbackHandler
    {
        void Start();
        void Finish();
    }

    /// <summary>
    /// A control that knows whether it is really showing (not only Visible).
    /// </summary>
    public interface IVisible
    {
        bool Showing { get; }
    }

    /// <summary>
    /// A container that gives the prefix of the localized texts of the controls it holds.
    /// </summary>
    public interface ILocalizerPrefix
    {
        string MessagePrefix { get; }
    }

    public delegate void NewInstanceMessageEventHandler(object sender, EventArgs e);

    public static partial class Fields
    {
        public interface IDate : IDefinition
        {
        }

        public interface IColor : IDefinition
        {
        }
    }
}
