using System.IO;
using System.Net;


namespace Assets.Scripts.net
{
    /// <summary>
    /// 对一个资源进行异步读取时需要用到的状态。
    /// </summary>
    class WebReqState
    {
        /// <summary>
        /// 要建立的缓冲区大小。
        /// </summary>
        public const int BufferSize = 1024;
        /// <summary>
        /// 读取到的数据，将保存到这里。
        /// </summary>
        public byte[] Buffer;
        /// <summary>
        /// 资源大小。
        /// </summary>
        public int FileSize;
        /// <summary>
        /// 要建立的写数据流。
        /// </summary>
        public FileStream fs;
        /// <summary>
        /// 原始流。
        /// </summary>
        public Stream OrginalStream;
        /// <summary>
        /// Http请求响应。
        /// </summary>
        public HttpWebResponse WebResponse;

        /// <summary>
        /// 构造函数，指定文件保存到的路径。
        /// </summary>
        /// <param name="path"></param>
        public WebReqState(string path)
        {
            // Each read fills at most 1024 bytes, so a 5000-byte file needs at least 5 reads.
            Buffer = new byte[BufferSize];
            // FileMode.Create truncates an existing file at this path. The state holds the open
            // stream until a caller closes it.
            fs = new FileStream(path, FileMode.Create);
        }
    }
}
