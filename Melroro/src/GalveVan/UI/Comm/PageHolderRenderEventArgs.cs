/*
 * Event arguments that pair a Uri with a System.Net.WebExceptionStatus, so one handler call
 * receives both values.
 */
using System;

namespace GalveVan.UI.Comm
{
    public class PageHolderRenderEventArgs : EventArgs
    {
        private System.Uri _Url;
        private System.Net.WebExceptionStatus _Status;
        
        public System.Uri Url
        {
            get { return _Url; }
            set { _Url = value; }
        }

        public System.Net.WebExceptionStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }


        /// <summary>
        /// Both values are stored as given, with no checks; the setters can replace them later.
        /// </summary>
        public PageHolderRenderEventArgs(System.Uri url, System.Net.WebExceptionStatus status)
        {
            _Url = url;
            _Status = status;
        }

        
    }
}
