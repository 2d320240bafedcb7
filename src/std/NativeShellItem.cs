namespace std
{
    internal struct NativeShellItem
    {
        /// <summary>
        /// The item's own null-terminated copy of its text; Module1.abs makes it and Module1.abt
        /// frees it.
        /// </summary>
        public unsafe char* m_pText;
    }
}
