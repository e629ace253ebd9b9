using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    /// <summary>
    /// The new player's tasks and the records of those done, as the task service sends them.
    /// </summary>
    public class NewPlayerTask
    {
        public List<NewPlayerTaskInterface> activityNewbieTaskList;
        public List<newbieTaskRecords> newbieTaskRecords;
    }
}
