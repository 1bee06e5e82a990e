using System;

namespace DevAge.Patterns
{
	/// <summary>
	/// Combina un Activity con un AsyncActivityBase.
	/// Da la possibilità ad una classe di "preservare" un lavoro asincorono e una parte di codice che sarà eseguito
	/// sicuramento dalla thread da cui è stato generato il lavoro.
	/// </summary>
	public class AsynchronousActivity : AsyncActivityBase
	{
		private delegate void EmptyDelegate();
		private EmptyDelegate asyncDelegate;

		public AsynchronousActivity()
		{
			asyncDelegate = new EmptyDelegate(OnAsyncWork);
		}

		protected override void OnBeginWork(AsyncCallback callback)
		{
			// Runs OnAsyncWork on a thread-pool thread. The callback fires when that work
			// finishes.
			asyncDelegate.BeginInvoke(callback, new object());
		}

		protected virtual void OnAsyncWork()
		{
		}

		protected override void OnEndWork(IAsyncResult asyncResult)
		{
			// EndInvoke rethrows any exception raised inside OnAsyncWork.
			asyncDelegate.EndInvoke(asyncResult);
		}
	}
}
