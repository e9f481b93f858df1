/*
 * Client proxy for a SOAP web service reached over HTTP, with two operations, GetAdvertImage and
 * JRInstall. Each operation has a blocking method and a Begin/End pair. The blocking method and
 * the matching End method unpack the same result array, so both return the same values. The
 * IAsyncResult from a Begin call must be passed to the matching End method.
 */
namespace ZalriDor.MorphInstallClass.com.zalridor.MorphVoxJr {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="mvjrSoap", Namespace="http://tempuri.org/")]
    public class MorphVoxJrService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public MorphVoxJrService() {
            // Sets the default endpoint. Callers can replace Url, or set Timeout, before making a
            // call.
            this.Url = "http://registration.example/AutoRegister/mvjr.asmx";
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetAdvertImage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetAdvertImage(string jrVersion, out int cmd, out string altText, out string url) {
            // Invoke sends jrVersion as the only request element. It returns the response values
            // in order: the return value first, then each out parameter.
            object[] results = this.Invoke("GetAdvertImage", new object[] {
                        jrVersion});
            // Indexes 1 to 3 follow the order of the out parameters. Index 0 holds the image
            // bytes, which are returned last.
            cmd = ((int)(results[1]));
            altText = ((string)(results[2]));
            url = ((string)(results[3]));
            return ((byte[])(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetAdvertImage(string jrVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAdvertImage", new object[] {
                        jrVersion}, callback, asyncState);
        }

        /// <remarks/>
        public byte[] EndGetAdvertImage(System.IAsyncResult asyncResult, out int cmd, out string altText, out string url) {
            // Unpacks the same array layout as GetAdvertImage. The asyncResult must come from
            // BeginGetAdvertImage.
            object[] results = this.EndInvoke(asyncResult);
            cmd = ((int)(results[1]));
            altText = ((string)(results[2]));
            url = ((string)(results[3]));
            return ((byte[])(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/JRInstall", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void JRInstall(string jrVersion) {
            // No return value is read. Only a fault or transport failure reaches the caller, as an
            // exception.
            this.Invoke("JRInstall", new object[] {
                        jrVersion});
        }

        /// <remarks/>
        public System.IAsyncResult BeginJRInstall(string jrVersion, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("JRInstall", new object[] {
                        jrVersion}, callback, asyncState);
        }

        /// <remarks/>
        public void EndJRInstall(System.IAsyncResult asyncResult) {
            // Completes a BeginJRInstall call. Any fault from that request is thrown here.
            this.EndInvoke(asyncResult);
        }
    }
}
