namespace Alvovio.CCF.Controls
{
    /// <summary>The browse button of a TextBoxBrowseButtonEditingControl was clicked.</summary>
    public delegate void ButtonClickEventHandler(object sender, System.EventArgs e);
}
