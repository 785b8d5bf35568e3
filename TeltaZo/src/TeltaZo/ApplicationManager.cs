/*
 * Routes wait and message requests to a replaceable ApplicationBase, whose default shows nothing
 * and returns a disposable that does nothing; SetApplicationBase ignores null, so a handler is
 * always present.
 */
using System;

namespace TeltaZo
{
	public static class ApplicationManager
	{
		private static ApplicationBase application = new ApplicationBase();

		public static void SetApplicationBase(ApplicationBase _application)
		{
			if (_application != null)
				application = _application;
		}

		public static IDisposable Wait()
		{
			return application.Wait();
		}

		public static void Show(string message)
		{
			application.Show(message);
		}

		public class ApplicationBase
		{
			public virtual IDisposable Wait()
			{
				return new StubStack();
			}

			public virtual void Show(string message)
			{
			}
		}

		class StubStack : IDisposable
		{
			public void Dispose()
			{
			}
		}
	}
}
