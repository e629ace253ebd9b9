/*
 * Serializable container that pairs an update time string with a list of FileEntity records; the
 * list starts empty, but its setter accepts any value.
 */
using System.Collections.Generic;

namespace Assets.Scripts.net
{
    [System.Serializable]
    public class FileEntities
    {
        public FileEntities()
        {
        }

        public string UpdateTime { get; set; }

        List<FileEntity> m_Entities = new List<FileEntity>();
        public List<FileEntity> Entities
        {
            get { return m_Entities; }
            set { m_Entities = value; }
        }

    }
}
