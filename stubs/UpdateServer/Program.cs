// Stand-in update and error-report server for DuplicateSearcher: a small local HTTP server, NOT the
// maker's server. Everything it does is derived from the client code in UpdateChecker.cs, and the
// manifest format is the one UpdateManifest.FromXml reads. It listens on 127.0.0.1 only.
//
// Start:  mono UpdateServer.exe <port> <folder>
// Point the program at it:  DuplicateSearcher_UpdateUrl=http://127.0.0.1:<port>/
//
// The folder holds real files:
//   data/<file>                files offered for the data folder (manifest kind Data)
//   app/<file>                 files offered for the application folder (manifest kind Application)
//   versions/<a.b.c.d>/<file>  a release: its package (.zip or .exe) and optional notes.txt
//   reports/                   received error reports, one file each (created when needed)
//
// The client's paths and its file-name header are hidden strings; the program's string table gives
// each one as the token "S" and its number, so this server answers at those token values:
//   POST /S156  version list (with cs=1: the key list, always empty: this server never hands out a key)
//   POST /S157  manifest
//   POST /S158  file download (fields Filename, Sha1)
//   POST /S159  error report
//   GET  any    installer download (its address is the hidden format 189): the newest package
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

internal static class Program
{
    // The response header UpdateChecker reads the file name from (hidden string 140).
    private const string FileNameHeader = "S140";

    // The line prefix UpdateChecker looks for in the version list (hidden string 143).
    private const string VersionLinePrefix = "S143";

    // The key file's name ending (hidden string 1468); such a file is never offered.
    private const string KeyFileSuffix = "S1468";

    private static string root;

    private static int Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out var port))
        {
            Console.Error.WriteLine("usage: mono UpdateServer.exe <port> <folder>");
            return 1;
        }

        root = Path.GetFullPath(args[1]);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Update server stand-in on http://127.0.0.1:" + port + "/ serving " + root);
        while (true)
        {
            var context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                context.Response.StatusCode = 500;
            }

            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> " + context.Response.StatusCode);
            context.Response.Close();
        }
    }

    private static void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        var response = context.Response;
        if (request.HttpMethod == "GET")
        {
            var package = Releases().Select(r => r.Package).FirstOrDefault(p => p != null);
            SendFile(response, package);
            return;
        }

        var form = ReadForm(request);
        switch (request.Url.AbsolutePath)
        {
            case "/S156":
                SendText(response, form.ContainsKey("cs") ? string.Empty : VersionList());
                break;
            case "/S157":
                SendText(response, Manifest(form.TryGetValue("version", out var v) ? v : null).ToString());
                break;
            case "/S158":
                form.TryGetValue("Filename", out var name);
                form.TryGetValue("Sha1", out var sha1);
                SendFile(response, OfferedFiles().Select(f => f.Info)
                                                 .FirstOrDefault(f => f.Name == name
                                                                      && (string.IsNullOrEmpty(sha1) || Sha1(f).Equals(sha1, StringComparison.OrdinalIgnoreCase))));
                break;
            case "/S159":
                var folder = Directory.CreateDirectory(Path.Combine(root, "reports")).FullName;
                var file = Path.Combine(folder, "report-" + DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fffffff", CultureInfo.InvariantCulture) + ".txt");
                File.WriteAllText(file, string.Join("\n", form.Select(f => f.Key + ": " + f.Value)) + "\n");
                SendText(response, "Report received, thank you.");
                break;
            default:
                response.StatusCode = 404;
                break;
        }
    }

    /// <summary>
    /// "S143 a.b.c.d" lines, newest release first, each followed by the lines of its notes.txt.
    /// Versions are written with four parts, which is what the client parses.
    /// </summary>
    private static string VersionList()
    {
        var text = new StringBuilder();
        foreach (var release in Releases())
        {
            text.Append(VersionLinePrefix).Append(' ').Append(release.Version).Append('\n');
            var notes = Path.Combine(release.Folder, "notes.txt");
            if (File.Exists(notes))
            {
                text.Append(File.ReadAllText(notes).Replace("\r\n", "\n").TrimEnd('\n')).Append('\n');
            }
        }

        return text.ToString();
    }

    /// <summary>
    /// The files in data/ and app/, and the newest release's package when it is newer than the
    /// client's version.
    /// </summary>
    private static XElement Manifest(string clientVersion)
    {
        var manifest = new XElement("manifest");
        Version.TryParse(clientVersion, out var current);
        var newest = Releases().FirstOrDefault(r => r.Package != null);
        if (newest != null && (current == null || newest.Version > current))
        {
            var package = Entry("application", newest.Package, "Application");
            package.SetAttributeValue("version", newest.Version.ToString());
            package.SetAttributeValue("fullPackage", newest.Package.Extension.Equals(".zip", StringComparison.OrdinalIgnoreCase) ? "true" : "false");
            manifest.Add(package);
        }

        foreach (var file in OfferedFiles().Where(f => f.Kind != null))
        {
            manifest.Add(Entry("file", file.Info, file.Kind));
        }

        return manifest;
    }

    private static XElement Entry(string element, FileInfo file, string kind)
    {
        return new XElement(element,
                            new XAttribute("fileName", file.Name),
                            new XAttribute("size", file.Length),
                            new XAttribute("sha1", Sha1(file)),
                            new XAttribute("modified", file.LastWriteTimeUtc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)),
                            new XAttribute("kind", kind));
    }

    /// <summary>
    /// Every file a download may ask for: data/ and app/ files (with their manifest kind) and the
    /// release packages (kind null). Key files are left out.
    /// </summary>
    private static IEnumerable<(FileInfo Info, string Kind)> OfferedFiles()
    {
        return FilesIn("data").Select(f => (f, "Data"))
                              .Concat(FilesIn("app").Select(f => (f, "Application")))
                              .Concat(Releases().Where(r => r.Package != null).Select(r => (r.Package, (string)null)))
                              .Where(f => !f.Item1.Name.EndsWith(KeyFileSuffix, StringComparison.OrdinalIgnoreCase));
    }

    private static IEnumerable<FileInfo> FilesIn(string folder)
    {
        var directory = new DirectoryInfo(Path.Combine(root, folder));
        return directory.Exists ? directory.GetFiles() : new FileInfo[0];
    }

    /// <summary>
    /// The versions/ subfolders whose name is a version, newest first, with the first .zip or .exe
    /// inside (null if none).
    /// </summary>
    private static IEnumerable<Release> Releases()
    {
        var versions = new DirectoryInfo(Path.Combine(root, "versions"));
        if (!versions.Exists)
        {
            return new Release[0];
        }

        return versions.GetDirectories()
                       .Select(d => Version.TryParse(d.Name, out var version)
                                   ? new Release
                                   {
                                       Version = new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0)),
                                       Folder = d.FullName,
                                       Package = d.GetFiles().OrderBy(f => f.Name)
                                                  .FirstOrDefault(f => f.Extension.Equals(".zip", StringComparison.OrdinalIgnoreCase)
                                                                       || f.Extension.Equals(".exe", StringComparison.OrdinalIgnoreCase))
                                   }
                                   : null)
                       .Where(r => r != null)
                       .OrderByDescending(r => r.Version)
                       .ToList();
    }

    private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
    {
        string body;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }

        var form = new Dictionary<string, string>();
        foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = pair.Split(new[] { '=' }, 2);
            form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
        }

        return form;
    }

    private static void SendText(HttpListenerResponse response, string text)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        response.ContentType = "text/plain; charset=utf-8";
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// The file's exact bytes, named in the client's header and in Content-Disposition; 404 when null.
    /// </summary>
    private static void SendFile(HttpListenerResponse response, FileInfo file)
    {
        if (file == null)
        {
            response.StatusCode = 404;
            return;
        }

        var bytes = File.ReadAllBytes(file.FullName);
        response.ContentType = "application/octet-stream";
        response.AddHeader(FileNameHeader, file.Name);
        response.AddHeader("Content-Disposition", "attachment; filename=" + file.Name);
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    private static string Sha1(FileInfo file)
    {
        using (var sha1 = SHA1.Create())
        {
            return BitConverter.ToString(sha1.ComputeHash(File.ReadAllBytes(file.FullName))).Replace("-", string.Empty);
        }
    }

    private sealed class Release
    {
        public Version Version;
        public string Folder;
        public FileInfo Package;
    }
}
