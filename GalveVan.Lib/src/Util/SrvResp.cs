using GalveVan.Config;

namespace GalveVan.Lib.Util
{
    /// <summary>
    /// The envelope of a server reply: {"err":"ok","result":{...}}.
    /// </summary>
    public class SrvResp<T>
    {
        public string err;
        public T result;
    }

    /// <summary>
    /// The reply to a batch post; param.reason tells why an "arg" error was given.
    /// </summary>
    public class SrvBatchOnResp
    {
        public string err;
        public SrvBatchOnParam param;
    }

    public class SrvBatchOnParam
    {
        public string reason;
    }

    /// <summary>
    /// The reply to a commit, delete, shelf, category or picture post; iid is the server id.
    /// </summary>
    public class SrvCommitResp
    {
        public string err;
        public string err_desc;
        public string iid;
    }

    /// <summary>
    /// The reply to a picture upload: count pictures, their server ids in iid.
    /// </summary>
    public class SrvCommitPicturesResp
    {
        public string err;
        public int count;
        public string[] iid = new string[ApplicationConfig.PIC_MAX_COUNT];
    }
}
