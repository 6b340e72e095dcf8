/*
 * One piece of a file transfer: file name, chunk bytes and chunk number, with no reply routing.
 * The array is kept by reference, and the number is not checked.
 */
namespace Echo.Messages.Interprocess.EventArgs.Requests
{
    public class UploadFileChunkRequestArgs
    {
        public string FileName;
        public byte[] Chunk;
        public int ChunkNumber;

        public UploadFileChunkRequestArgs(string fileName, byte[] chunk, int chunkNumber)
        {
            this.FileName = fileName;
            this.Chunk = chunk;
            this.ChunkNumber = chunkNumber;
        }
    }
}
