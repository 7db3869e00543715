/*
 * Wizard step that creates one HtmlContentPage and one HtmlContentPageRepository the first time
 * each is requested, then returns those same instances on later calls. The page gets the
 * repository back through GetDataRW when it is activated.
 */
using System.Data;
using FormContainer;

namespace Alvovio.Wizards.CommonPages
{
    public class HtmlContentGUIStep : WizardStep
    {
        HtmlContentPage page;
        HtmlContentPageRepository pageRepository;

        public override WizardPage GetPage()
        {
            if (page == null)
            {
                page = new HtmlContentPage();
            }

            return page;
        }

        public override int GetDataRW(ref System.Data.DataSet dataRepository)
        {
            if (pageRepository == null)
            {
                pageRepository = new HtmlContentPageRepository();
                pageRepository.InitializeRepository();
            }

            dataRepository = pageRepository;
            return 0;
        }
    }
}
