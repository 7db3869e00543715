using System;

namespace FormContainer
{
	/// <summary> Class to carry cancel request event information </summary>
	[Serializable]
	public class CancelEventArgs: EventArgs
	{
		/// <summary>
		/// Carries no data; the event itself is the cancel request.
		/// </summary>
		public CancelEventArgs()
		{}
	}
}
