/*
 * SOAP client for a remote messaging service, built on SoapHttpClientProtocol with a fixed
 * endpoint set in the constructor. Each operation comes as a synchronous method plus a Begin/End
 * pair. The synchronous method calls Invoke with the operation name and its arguments in declared
 * order, then casts the first returned element. Begin starts the same call through BeginInvoke,
 * and End hands the IAsyncResult to EndInvoke and casts the same way. Every Begin call must be
 * matched by End on its own IAsyncResult to obtain the result or any fault.
 */
using System;
using System.Web.Services.Protocols;
using System.Diagnostics;
using System.Web.Services;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Data;

namespace LorriRen.Message
{
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MessageSoap", Namespace="http://tempuri.org/")]
    public class Message : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public Message() {
            // Url can be reassigned on an instance to reach another endpoint, and every operation
            // below sends to it.
            this.Url = "http://www.messageservice.example/message.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/HelloWorld", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string HelloWorld() {
            // An empty argument array is passed because HelloWorld takes no parameters. The first
            // result element is the returned string.
            object[] results = this.Invoke("HelloWorld", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginHelloWorld(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("HelloWorld", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string EndHelloWorld(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetMessageCount", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetMessageCount(string memberName, string memberPW) {
            // The array order must match the service's parameter order: name, then password. The
            // first result is unboxed to int, so the service must reply with an integer.
            object[] results = this.Invoke("GetMessageCount", new object[] {
                        memberName,
                        memberPW});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetMessageCount(string memberName, string memberPW, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMessageCount", new object[] {
                        memberName,
                        memberPW}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndGetMessageCount(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AddMessageOrders", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AddMessageOrders(string messageContent, string phone, string webUrl, string memberName, string memberPW) {
            // The five arguments go in this order: content, phone, web URL, member name, password.
            // The integer reply comes from the first result element.
            object[] results = this.Invoke("AddMessageOrders", new object[] {
                        messageContent,
                        phone,
                        webUrl,
                        memberName,
                        memberPW});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAddMessageOrders(string messageContent, string phone, string webUrl, string memberName, string memberPW, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddMessageOrders", new object[] {
                        messageContent,
                        phone,
                        webUrl,
                        memberName,
                        memberPW}, callback, asyncState);
        }
        
        /// <remarks/>
        public int EndAddMessageOrders(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateMessageOrders", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateMessageOrders(int orderID) {
            // No return value is read, but Invoke still raises a SoapException when the service
            // replies with a fault.
            this.Invoke("UpdateMessageOrders", new object[] {
                        orderID});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUpdateMessageOrders(int orderID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateMessageOrders", new object[] {
                        orderID}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndUpdateMessageOrders(System.IAsyncResult asyncResult) {
            // EndInvoke is called even with no result to read, so that a fault from the
            // asynchronous call surfaces here.
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateMessageNum", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateMessageNum(int memberID, int num) {
            // Sends the member ID and the number in that order, and nothing comes back.
            this.Invoke("UpdateMessageNum", new object[] {
                        memberID,
                        num});
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginUpdateMessageNum(int memberID, int num, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateMessageNum", new object[] {
                        memberID,
                        num}, callback, asyncState);
        }
        
        /// <remarks/>
        public void EndUpdateMessageNum(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetSendMessage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetSendMessage() {
            // The reply is deserialized into a DataSet, whose tables and columns are whatever the
            // service returns.
            object[] results = this.Invoke("GetSendMessage", new object[0]);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetSendMessage(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSendMessage", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public System.Data.DataSet EndGetSendMessage(System.IAsyncResult asyncResult) {
            // Casts to DataSet exactly like the synchronous GetSendMessage, so both paths yield
            // the same shape.
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Data.DataSet)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetNews", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetNews() {
            // This GetNews has the same shape as the one in MeltaRoWebSite and differs only in the
            // endpoint it calls.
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
