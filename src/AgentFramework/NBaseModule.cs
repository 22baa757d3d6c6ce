using log4net;

namespace com.branovik.agent.framework
{
    /// <summary>
    /// Base class of every module the agent loads. The agent hands each task to Execute.
    /// </summary>
    public abstract class NBaseModule
    {
        /// <summary>
        /// One logger named after the base class, shared by every module. Their log lines all
        /// appear under NBaseModule.
        /// </summary>
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(NBaseModule));

        protected string moduleName;

        /// <summary>
        /// Runs one task of the module
        /// </summary>
        /// <param name="taskParmeter">the task's parameters</param>
        /// <returns>the result data, or the error</returns>
        public abstract DTOResponse Execute(DTORequest taskParmeter);
    }
}
