/*
 * Shapes for JSON transfer lists: each inner list is a path pair, read by SshHelper as [local,
 * remote] for uploads and [remote, local] for downloads and directories.
 */
using System.Collections.Generic;

namespace DSP.View.SSH
{
    public class Download
    {
        public List<List<string>> dir { get; set; }

        public List<List<string>> file { get; set; }
    }

    public class JsonDownload
    {
        public Download download { get; set; }
    }

    public class Upload
    {
        public List<List<string>> file { get; set; }
    }

    public class JsonModel
    {
        public Upload upload { get; set; }
    }
}
