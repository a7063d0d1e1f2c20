using System;

namespace DSP.Protocol
{
    /// <summary>
    /// 로컬 입/출력 채널, 주소를 초과했음을 의미합니다.
    /// </summary>
    public class ChNumException : Exception
    {
        public ErrorChType ErrorChType { get; private set; }

        /// <summary>
        /// No message is passed to the base Exception, so callers must read ErrorChType to tell
        /// which range was exceeded.
        /// </summary>
        public ChNumException(ErrorChType errorChType)
        {
            ErrorChType = errorChType;
        }
    }
}
