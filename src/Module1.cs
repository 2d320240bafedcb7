using System;
using System.Runtime.InteropServices;

/// <summary>
/// The module's native routines: unmanaged memory, the native wide strings and their helpers
/// that the managed classes reach through pointers.
/// </summary>
internal static unsafe partial class Module1
{
    /// <summary>
    /// Allocates size bytes of unmanaged memory; @delete frees them.
    /// </summary>
    internal static void* @new(uint size)
    {
        return NativeMemory.Alloc(size);
    }
    internal static void @delete(void* p)
    {
        NativeMemory.Free(p);
    }
    /// <summary>
    /// Builds the string in place from its own copy of the null-terminated text, so the caller may
    /// free the text right after; abt frees the copy.
    /// </summary>
    internal static std.basic_string* abs(std.basic_string* self, char* lpStr)
    {
        uint nSize = (uint)(MemoryMarshal.CreateReadOnlySpanFromNullTerminated(lpStr).Length + 1) * sizeof(char);
        char* pCopy = (char*)@new(nSize);
        Buffer.MemoryCopy(lpStr, pCopy, nSize, nSize);
        self->m_pText = pCopy;
        return self;
    }
    internal static void abt(std.basic_string* self)
    {
        @delete(self->m_pText);
        self->m_pText = null;
    }
    internal static void abx(std.NativeIterator* self, std.NativeIterator* other)
    {
        *self = *other;
    }
    internal static void aby(std.NativeCursor* self, std.NativeCursor* other)
    {
        *self = *other;
    }
    /// <summary>
    /// Returns a pointer to the last occurrence of ch in the null-terminated string, or null.
    /// </summary>
    internal static char* acn(char* lpStr, char ch)
    {
        char* pLast = null;
        for (; 0 != *lpStr; lpStr++)
        {
            if (ch == *lpStr)
                pLast = lpStr;
        }
        return pLast;
    }
    /// <summary>
    /// Compares two null-terminated strings ignoring case; 0 when they are equal.
    /// </summary>
    internal static int _wcsicmp(char* lpStr1, char* lpStr2)
    {
        return String.Compare(new String(lpStr1), new String(lpStr2), StringComparison.OrdinalIgnoreCase);
    }
}
