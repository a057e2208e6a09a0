namespace Saga
{
    /// <summary>
    /// Const of SendState class
    /// </summary>
    public static class SendStateConst
    {
        /// <summary>
        /// NORMAL_STATE shares the value 0 with SS_CREATED, so a freshly created message reads as
        /// normal.
        /// </summary>
        public const int NORMAL_STATE = 0;

        /// <summary>
        /// Nothing do yet
        /// </summary>
        public const int SS_CREATED = 0;

        /// <summary>
        /// Into stack send pool
        /// </summary>
        public const int SS_STACK_SEND_POOL = 1;

        /// <summary>
        /// Into stack send queue
        /// </summary>
        public const int SS_STACK_SEND_QUEUE = 2;

        /// <summary>
        /// Failure codes start at 100, apart from the 0–2 stage codes.
        /// </summary>
        public const int FAIL_STATE = 100;

        public const int SS_TIME_OUT = 101;
    }
}
