using System.Web;

namespace EvvaTro.TalsaTec
{
    public class MimeTypeProvider
    {
        public static readonly MimeTypeProvider Instance = new MimeTypeProvider();

        public string Get(string fileName)
        {
            return MimeMapping.GetMimeMapping(fileName);
        }
    }
}
