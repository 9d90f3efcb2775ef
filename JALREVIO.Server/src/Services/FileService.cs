using JALREVIO.Shared.FileEntries;
using SkiaSharp;
using System.Text;
using System.Text.RegularExpressions;

namespace JALREVIO.Server.Services;

public class FileService
{
    private readonly string _documentsDirectory;

    /// <summary>
    /// Every tenant gets its own subdirectory; a relative configured directory is resolved against
    /// baseDirectory, an empty one falls back to "Documents".
    /// </summary>
    public FileService(string tenantNo, string baseDirectory, string configDirectory)
    {
        if (string.IsNullOrEmpty(configDirectory))
        {
            configDirectory = "Documents";
        }
        if (Path.IsPathRooted(configDirectory))
        {
            _documentsDirectory = configDirectory;
        }
        else
        {
            _documentsDirectory = Path.Combine(baseDirectory, configDirectory);
        }
        _documentsDirectory = Path.Combine(_documentsDirectory, tenantNo);
    }

    /// <summary>
    /// Returns a relative storage location for the incoming file
    /// Filename contains a random filename and the original filename
    /// </summary>
    /// <param name="displayFilename"></param>
    /// <returns></returns>
    public string GetIncomingLocation(string displayFilename)
    {
        // The random prefix keeps two uploads with the same display name apart; e.g. "a.b.c" with
        // the dots removed gives "abc_Report.pdf".
        string filename = Path.GetRandomFileName().Replace(".", "") + "_" + MakeSafeFilename(displayFilename);
        return Path.Combine("incoming", filename);
    }

    /// <summary>
    /// Builds an absolute filenmane from a <paramref name="storageLocation"/>
    /// If the storage location contains relative path statements outside the document directory, an <see cref="ArgumentException"/> is thrown
    /// </summary>
    /// <param name="storageLocation"></param>
    /// <returns></returns>
    public string GetAbsoluteFilename(string storageLocation)
    {
        if (!TryGetAbsoluteFilename(storageLocation, out var absoluteFilename))
        {
            throw new ArgumentException("Storage location outside of documents directory: " + storageLocation, nameof(storageLocation));
        }
        return absoluteFilename;
    }

    /// <summary>
    /// Tries to build an absolute filenmane from a <paramref name="storageLocation"/>
    /// If the storage location contains relative path statements outside the document directory, the function returns false
    /// </summary>
    /// <param name="storageLocation"></param>
    /// <param name="absoluteFilename"></param>
    /// <returns></returns>
    public bool TryGetAbsoluteFilename(string storageLocation, out string absoluteFilename)
    {
        // The trailing separator makes the prefix check exact, so a sibling such as
        // "Documents/12345" is not accepted for tenant "1234".
        var documentDirectory = Path.TrimEndingDirectorySeparator(Path.GetFullPath(_documentsDirectory)) + Path.DirectorySeparatorChar;
        // GetFullPath resolves ".." segments, so the containment check runs on the final path; a
        // rooted storageLocation replaces the base in Combine and then fails the check.
        absoluteFilename = Path.GetFullPath(Path.Combine(documentDirectory, storageLocation));
        return absoluteFilename.StartsWith(documentDirectory, StringComparison.OrdinalIgnoreCase);
    }

    public void EnsurePathExists(string absoluteFilename)
    {
        string path = "";
        try
        {
            path = Path.GetDirectoryName(absoluteFilename) ?? string.Empty;
            Directory.CreateDirectory(path);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error("Error creating required Path {path}: {message}", path, ex.Message);
            throw;
        }

    }

    /// <summary>
    /// Moves the given file from the <paramref name="currentStorageLocation"/> to the <paramref name="theme"/> and <paramref name="themeId"/>
    /// Should the file be an image, a small (reduced) image will be generated and moved to the <paramref name="theme"/> and <paramref name="themeId"/> aswell
    /// The function returns the new storage locations og the original file and the small image
    /// </summary>
    /// <param name="theme"></param>
    /// <param name="themeId"></param>
    /// <param name="currentStorageLocation"></param>
    /// <param name="isImage"></param>
    /// <returns></returns>
    public (string originalLocation, string? smallLocation) MoveFileFromIncoming(string theme, int themeId, string currentStorageLocation, bool isImage)
    {
        string shortStorageLocation = Path.GetFileName(currentStorageLocation);
        string smallFilename = Path.GetFileNameWithoutExtension(currentStorageLocation) + "_small" + Path.GetExtension(currentStorageLocation);
        // The theme ID is zero-padded to ten digits, e.g. 42 gives "ID0000000042".
        string newStorageLocation = Path.Combine(theme, $"ID{themeId:0000000000}", shortStorageLocation);

        string absoluteCurrentLocation = GetAbsoluteFilename(currentStorageLocation);
        string absoluteNewLocation = GetAbsoluteFilename(newStorageLocation);

        // Only files directly inside the tenant's incoming folder may be moved; subfolders of
        // incoming are rejected as well.
        if (!string.Equals(Path.GetDirectoryName(absoluteCurrentLocation), GetAbsoluteFilename("incoming"), StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException("Storage location outside of incoming directory: " + currentStorageLocation, nameof(currentStorageLocation));
        }

        string? smallStorageLocation = null;
        EnsurePathExists(absoluteNewLocation);
        // File.Move throws if the target exists, so a repeated move of the same file fails rather
        // than overwriting.
        File.Move(absoluteCurrentLocation, absoluteNewLocation);
        if (isImage)
        {
            smallStorageLocation = Path.Combine(theme, $"ID{themeId:0000000000}", smallFilename);
            string absoluteSmallFile = GetAbsoluteFilename(smallStorageLocation);
            try
            {
                ReduceImageSize(absoluteNewLocation, absoluteSmallFile);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error("Error reducing image size for {file}: {message}", absoluteNewLocation, ex.Message);
                // If shrinking fails, the original is copied as the small variant so a small file
                // always exists for an image.
                File.Copy(absoluteNewLocation, absoluteSmallFile, true);
            }

        }

        return (newStorageLocation, smallStorageLocation);
    }

    /// <summary>
    /// Variant locations are optional; the main location is always deleted and throws if it lies
    /// outside the documents directory.
    /// </summary>
    public void Delete(FileEntry fileEntry)
    {
        Delete(fileEntry.StorageLocation);
        if (!string.IsNullOrEmpty(fileEntry.Variant1StorageLocation))
        {
            Delete(fileEntry.Variant1StorageLocation);
        }
        if (!string.IsNullOrEmpty(fileEntry.Variant2StorageLocation))
        {
            Delete(fileEntry.Variant2StorageLocation);
        }
    }
    private void Delete(string storageLocation)
    {
        string absoluteLocation = GetAbsoluteFilename(storageLocation);
        File.Delete(absoluteLocation);
    }

    private static string MakeSafeFilename(string? fileName)
    {
        if (string.IsNullOrWhiteSpace(fileName))
            return Guid.NewGuid().ToString();

        // nur den Dateinamen – jegliche Pfadteile weg
        fileName = Path.GetFileName(fileName);

        // verbotene Zeichen ersetzen
        var invalid = Path.GetInvalidFileNameChars();
        var sb = new StringBuilder(fileName.Length);
        foreach (var ch in fileName)
            sb.Append(char.IsControl(ch) || Array.IndexOf(invalid, ch) >= 0 ? '_' : ch);

        // Leerzeichen am Rand entfernen und Mehrfach-Leerzeichen glätten
        var cleaned = sb.ToString().Trim();
        cleaned = Regex.Replace(cleaned, @"\s+", " ");

        var ext = Path.GetExtension(cleaned);
        var baseName = Path.GetFileNameWithoutExtension(cleaned);

        // Leeren Basisnamen durch eine GUID ersetzen
        if (string.IsNullOrWhiteSpace(baseName))
        {
            baseName = Guid.NewGuid().ToString();
        }

        // Windows-Reservierungen vermeiden (CON, PRN, NUL, COM1, LPT1 ...)
        var upper = baseName.ToUpperInvariant();
        // Reserved device names are prefixed with an underscore, e.g. "com3" becomes "_com3".
        if (upper is "CON" or "PRN" or "AUX" or "NUL"
            || Regex.IsMatch(upper, @"^(COM|LPT)\d+$"))
        {
            baseName = "_" + baseName;
        }

        // Base name plus extension stays at or below 200 characters, e.g. ".jpeg" leaves 195 for
        // the base name; at least one character is always kept.
        var maxLength = Math.Max(1, 200 - (ext?.Length ?? 0));
        if (baseName.Length > maxLength)
        {
            baseName = baseName.Substring(0, maxLength);
        }

        var result = baseName + ext;

        // Manche Systeme mögen leere/punkt-basierte Dateinamen nicht
        if (string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(result)))
        {
            result = Guid.NewGuid().ToString() + ext;
        }

        return result;
    }

    /// <summary>
    /// Takes a relative location; the small file sits in the same folder with "_small" before the
    /// extension.
    /// </summary>
    public string ReduceImageSize(string storageLocation)
    {
        string shortStorageLocation = Path.GetFileName(storageLocation);
        string smallFilename = Path.GetFileNameWithoutExtension(shortStorageLocation) + "_small" + Path.GetExtension(shortStorageLocation);
        string smallStorageLocation = Path.Combine(Path.GetDirectoryName(storageLocation) ?? string.Empty, smallFilename);

        try
        {
            ReduceImageSize(GetAbsoluteFilename(storageLocation), GetAbsoluteFilename(smallStorageLocation));
        }
        catch (Exception ex)
        {
            Serilog.Log.Error("Error reducing image size for {file}: {message}", smallStorageLocation, ex.Message);
            File.Copy(GetAbsoluteFilename(storageLocation), GetAbsoluteFilename(smallStorageLocation), true);
        }
        return smallStorageLocation;

    }

    private static void ReduceImageSize(string srcFullName, string dstFullName)
    {
        using var orig = SKBitmap.Decode(srcFullName) ?? throw new InvalidOperationException("Can't decode");
        int maxEdge = Math.Max(orig.Width, orig.Height);
        // Only the longer edge is capped at 2400 pixels; smaller images keep their size, e.g.
        // 4800x3200 becomes 2400x1600.
        double Factor = maxEdge > 2400 ? 2400.0 / maxEdge : 1.0;
        // Zielgröße
        var dstW = Math.Max(1, (int)Math.Round(orig.Width * Factor));
        var dstH = Math.Max(1, (int)Math.Round(orig.Height * Factor));
        // Qualitative Skalierung
        var dstInfo = new SKImageInfo(dstW, dstH, orig.ColorType, orig.AlphaType);

        using var resizedTmp = new SKBitmap(dstInfo);
        orig.ScalePixels(resizedTmp, new SKSamplingOptions(SKCubicResampler.Mitchell));
        // Transparent areas are painted onto white before JPEG encoding, since JPEG has no alpha
        // channel.
        using var resized = new SKBitmap(
            resizedTmp.Width, resizedTmp.Height,
            resizedTmp.ColorType, SKAlphaType.Opaque);

        using (var canvas = new SKCanvas(resized))
        {
            canvas.Clear(SKColors.White);             // <— solider Hintergrund
            canvas.DrawBitmap(resizedTmp, 0, 0, SKSamplingOptions.Default, null);
            canvas.Flush();
        }

        using var img = SKImage.FromBitmap(resized);
        // Output is always JPEG at quality 40, whatever the source's format or extension.
        using var data = img.Encode(SKEncodedImageFormat.Jpeg, 40);
        // OpenWrite does not truncate; an existing longer file would keep trailing bytes beyond
        // the new data.
        using var stream = File.OpenWrite(dstFullName);
        data.SaveTo(stream);
    }
}
