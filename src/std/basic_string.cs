namespace std
{
    internal struct basic_string
    {
        /// <summary>
        /// The string's own null-terminated copy of its text; Module1.abs makes it and Module1.abt
        /// frees it.
        /// </summary>
        public unsafe char* m_pText;
    }
}
