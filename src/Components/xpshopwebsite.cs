/*
 * SOAP client with a single operation, GetNews, sent to a fixed endpoint set in the constructor.
 * GetNews blocks on Invoke and returns the first result as a string. BeginGetNews and EndGetNews
 * split the same call around an IAsyncResult, and End must receive the handle that Begin returned.
 */
using System;
using System.Web.Services.Protocols;
using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;

namespace LorriRen.xpshopwebsite {
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MeltaRoWebSiteSoap", Namespace="http://tempuri.org/")]
    public class MeltaRoWebSite : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <remarks/>
        public MeltaRoWebSite() {
            this.Url = "http://www.shopnews.example/xpshopwebsite.asmx";
        }
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetNews", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetNews() {
            // An empty argument array is passed because the operation takes no parameters. The
            // cast needs the service to return a string.
            object[] results = this.Invoke("GetNews", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetNews(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNews", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string EndGetNews(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
