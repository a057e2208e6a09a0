namespace Saga
{
    /// <summary>
    /// Plain int constants, so any int is accepted where these are expected and duplicates go
    /// unchecked.
    /// </summary>
    public static class SessionStateConst
    {
        /// <summary>
        /// Case zero when create new session
        /// </summary>
        public const int NONE = 0;

        /// <summary>
        /// Values 1 and 2 cover a live or pending connection; 3 to 5 are the ways a session ends.
        /// </summary>
        public const int OPEN = 1;
        /// <summary>
        /// CONNECTING sits between NONE and OPEN in meaning but is numbered after OPEN, so numeric
        /// order does not follow the connection sequence.
        /// </summary>
        public const int CONNECTING = 2;
        /// <summary>
        /// Chủ động đóng kết nối khỏi phía Client
        /// Nếu trạng thái đóng này là true thì không được phép retry connect tới Server
        /// Trạng thái này thường xảy ra khi user thoát game 
        /// </summary>
        public const int CLOSED = 3;

        /// <summary>
        /// Server chủ động ngắt kết nối
        /// </summary>
        public const int SERVER_DISCONNECT = 4;

        /// <summary>
        /// gọi về về trang homes server
        /// </summary>
        public const int SERVER_DISCONNECT_RELOAD_HOME = 5;
    }
}
