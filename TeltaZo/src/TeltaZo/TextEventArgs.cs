using System;

namespace TeltaZo
{ 
	/// <summary>
	/// Parameters for a string transfer event.
	/// </summary>
	public class TextEventArgs : EventArgs
	{
		/// <summary>
		/// String transfer event.
		/// </summary>
		public string Text;

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public TextEventArgs() { Text = string.Empty; }
		
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="Text"> string. </param>
		public TextEventArgs(string Text) { this.Text = Text; }
	}

	/// <summary>
	/// Parameters for a string transfer event.
	/// </summary>
	public class TextContinueEventArgs : EventArgs
	{
		/// <summary>
		/// String transfer event.
		/// </summary>
		public string Text;

		/// <summary>
		/// Next function call?
		/// </summary>
		public bool Continue;

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public TextContinueEventArgs() { Text = string.Empty; Continue=true;}
		
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="Text"> string. </param>
		public TextContinueEventArgs(string Text) { this.Text = Text; Continue=true;}
	}

	/// <summary>
	/// Parameters for a DateTime transfer event.
	/// </summary>
	public class DateTimeEventArgs : EventArgs
	{
		/// <summary>
		/// DateTime transfer event.
		/// </summary>
		public DateTime dt;

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public DateTimeEventArgs() { dt = (DateTime)Defs.Null; }
		
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="dt"> DateTime. </param>
		public DateTimeEventArgs(DateTime dt) { this.dt = dt; }
	}

	/// <summary>
	/// Parameters for a string transfer event.
	/// </summary>
	public class IdEventArgs : EventArgs
	{
		/// <summary>
		/// Value transfer event
		/// </summary>
		public int Id;

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public IdEventArgs() { Id = 0; }
		
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="Id"> int. </param>
		public IdEventArgs(int Id) { this.Id = Id; }
	}
}
