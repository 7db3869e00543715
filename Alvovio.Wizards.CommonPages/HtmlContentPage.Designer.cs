namespace Alvovio.Wizards.CommonPages
{
    partial class HtmlContentPage
    {
    }
}
