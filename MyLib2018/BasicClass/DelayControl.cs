using System.Collections.Generic;

namespace MyLib2018.BasicClass
{
    /// <summary>
    /// 延时控制功能
    /// </summary>
    public class DelayControl : ControllerBase
    {
        /// <summary>
        /// 本回路功能的执行所需等待的时间
        /// </summary>
        public string WaitDly { get; set; }
        /// <summary>
        /// 的本回路工作流程
        /// </summary>
        private List<WorkFlow> workFlows = new List<WorkFlow>();
        /// <summary>
        /// Read-only, so callers edit the list in place rather than replacing it.
        /// </summary>
        public List<WorkFlow> WorkFlows { get { return workFlows; } }
    }
}
