namespace CCCommonInterfaces
{
	/// <summary>
	/// Summary description for CCEngineGUICallBack.
	/// </summary>
	public interface ICCEngineGUICallBack
	{
		/// <summary>
		/// The engine receives the finished GUI step, the event code and the previous step.
		/// </summary>
		int OnGUIStepDone (IStep i_cguiStep, int i_lEvent , IStep i_cguiPrevStep);
	}
}
