/*
 * Copies one native cursor into another by passing both pointers to Module1.aby.
 */
namespace std
{
    internal struct NativeCursor
    {
        public unsafe static void Assign(NativeCursor* self, NativeCursor* other)
        {
            global::Module1.aby(self, other);
        }
    }
}
