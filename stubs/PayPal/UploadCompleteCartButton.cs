// Stand-in for PayPal.Web.Controls, PayPal's ASP.NET controls (outside code no package registry serves).
// UploadCompleteCartButton is a button; when its Click handler has filled the cart, the response becomes
// PayPal's cart-upload form (cmd=_cart, upload=1, the items, custom, return addresses, customer fields),
// posted to PayPal by the browser at once.
namespace PayPal.Web.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>An item of the cart</summary>
    public class CartItem
    {
        public string ItemName { get; set; }
        public string Option1FieldName { get; set; }
        public int Quantity { get; set; }
        public float Amount { get; set; }
    }

    /// <summary>The buyer's details, filled in for them on PayPal's pages</summary>
    public class CustomerInfo
    {
        internal readonly string[][] Fields;

        public CustomerInfo(string firstName, string lastName, string address1, string address2, string city, string state,
            string zip, string nightPhoneA, string nightPhoneB, string nightPhoneC, string dayPhoneA, string dayPhoneB, string dayPhoneC)
        {
            Fields = new[]
            {
                new[] { "first_name", firstName }, new[] { "last_name", lastName }, new[] { "address1", address1 },
                new[] { "address2", address2 }, new[] { "city", city }, new[] { "state", state }, new[] { "zip", zip },
                new[] { "night_phone_a", nightPhoneA }, new[] { "night_phone_b", nightPhoneB }, new[] { "night_phone_c", nightPhoneC },
                new[] { "day_phone_a", dayPhoneA }, new[] { "day_phone_b", dayPhoneB }, new[] { "day_phone_c", dayPhoneC }
            };
        }
    }

    /// <summary>A button that sends the cart to PayPal</summary>
    public class UploadCompleteCartButton : WebControl, IPostBackDataHandler, IPostBackEventHandler
    {
        private const string PayPalUrl = "https://www.paypal.com/cgi-bin/webscr";

        public UploadCompleteCartButton() : base(HtmlTextWriterTag.Input) { }

        public List<CartItem> CartItems { get; } = new List<CartItem>();
        public CustomerInfo CustomerInfo { get; set; }
        public string Custom { get; set; }
        public string ReturnUrl { get; set; }
        public string CancelPurchaseUrl { get; set; }

        /// <summary>Raised when the button is pressed, for the page to fill the cart</summary>
        public event EventHandler Click;

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, "PayPal");
            base.AddAttributesToRender(writer);
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            Page.RegisterRequiresRaiseEvent(this);
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        /// <summary>Once the cart is filled, answers PayPal's cart-upload form instead of the page</summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (CartItems.Count == 0)
                return;
            StringBuilder form = new StringBuilder("<html><body onload=\"document.forms[0].submit()\"><form method=\"post\" action=\"" + PayPalUrl + "\">");
            Hidden(form, "cmd", "_cart");
            Hidden(form, "upload", "1");
            for (int i = 1; i <= CartItems.Count; i++)
            {
                CartItem item = CartItems[i - 1];
                Hidden(form, "item_name_" + i, item.ItemName);
                Hidden(form, "amount_" + i, item.Amount.ToString("0.00", CultureInfo.InvariantCulture));
                Hidden(form, "quantity_" + i, item.Quantity.ToString());
                if (!string.IsNullOrEmpty(item.Option1FieldName))
                    Hidden(form, "on0_" + i, item.Option1FieldName);
            }
            Hidden(form, "custom", Custom);
            Hidden(form, "return", ReturnUrl);
            Hidden(form, "cancel_return", CancelPurchaseUrl);
            if (CustomerInfo != null)
                foreach (string[] field in CustomerInfo.Fields)
                    Hidden(form, field[0], field[1]);
            form.Append("<input type=\"submit\" value=\"PayPal\"></form></body></html>");
            HttpResponse response = Page.Response;
            response.Clear();
            response.Write(form.ToString());
            response.End();
        }

        private static void Hidden(StringBuilder form, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
                form.Append("<input type=\"hidden\" name=\"" + name + "\" value=\"" + HttpUtility.HtmlAttributeEncode(value) + "\">");
        }
    }
}
