/*
 * Copies one native iterator into another by passing both pointers to Module1.abx.
 */
namespace std
{
    internal struct NativeIterator
    {
        public unsafe static void Assign(NativeIterator* self, NativeIterator* other)
        {
            global::Module1.abx(self, other);
        }
    }
}
