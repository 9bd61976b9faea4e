/*
 * Renders a server form tag with no action attribute: name and method are written explicitly and
 * removed so Attributes.Render skips them, and id is added when ID is set.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ActionlessForm
{
	public class Form : HtmlForm
	{
        protected override void RenderAttributes(HtmlTextWriter writer)
        {
            writer.WriteAttribute("name", Name);
            Attributes.Remove("name");

            writer.WriteAttribute("method", Method);
            Attributes.Remove("method");

            Attributes.Remove("action");

            Attributes.Render(writer);
            if (ID != null)
            {
                writer.WriteAttribute("id", ClientID);
            }
        }
	}

}
