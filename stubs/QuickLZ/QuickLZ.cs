// Stand-in for the QuickLZ compression library: raw deflate (no header) through System.IO.Compression.
using System.IO;
using System.IO.Compression;

public static class QuickLZ
{
	/// <summary>Level 1 is the fastest; any other level compresses best.</summary>
	public static byte[] compress(byte[] source, int level)
	{
		MemoryStream output = new MemoryStream();
		using (DeflateStream deflate = new DeflateStream(output, level == 1 ? CompressionLevel.Fastest : CompressionLevel.Optimal))
			deflate.Write(source, 0, source.Length);
		return output.ToArray();
	}

	public static byte[] decompress(byte[] source)
	{
		MemoryStream output = new MemoryStream();
		using (DeflateStream inflate = new DeflateStream(new MemoryStream(source), CompressionMode.Decompress))
			inflate.CopyTo(output);
		return output.ToArray();
	}
}
