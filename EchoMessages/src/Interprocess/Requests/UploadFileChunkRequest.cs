/*
 * Pairs a FileName with one byte chunk and its ChunkNumber. The array is kept by reference, not
 * copied, and its length and number are unchecked.
 */
namespace Echo.Messages.Interprocess.Requests
{
    public class UploadFileChunkRequest
    {

        public string FileName;

        public byte[] Data;

        public int ChunkNumber;

        public UploadFileChunkRequest(string fileName, byte[] data, int chunkNumber)
        {
            FileName = fileName;

            Data = data;

            ChunkNumber = chunkNumber;
        }

    }
}
