/*
 * Holds one file's id, size and MD5 string. The constructor sets all three once, and each is
 * exposed only through a read-only getter, so a built instance cannot be altered through this
 * class.
 */
namespace Assets.Scripts.net
{
    [System.Serializable]
    public class FileEntity
    {
        private string _id;
        private int _fileSize;
        private string _fileMd5;

        public FileEntity(string id, int fileSize, string fileMd5)
        {
            _id = id;
            _fileSize = fileSize;
            _fileMd5 = fileMd5;
        }

        public string Id
        {
            get { return _id; }
        }

        public int FileSize
        {
            get { return _fileSize; }
        }

        public string FileMd5
        {
            get { return _fileMd5; }
        }
    }
}
