// Stand-in for the outside TCP library used by the job agent (001) and the service (005), written
// from their callers. Shared plumbing: cuts a TCP byte stream into frames at the end-of-line string
// both callers pass ("<#end#>"), and builds outgoing frames (payload + end-of-line).
namespace PritafenTcp.Internal;

internal sealed class FrameSplitter
{
    private readonly byte[] _eol;
    private byte[] _buffer = new byte[4096];
    private int _count;

    public FrameSplitter(byte[] eol)
    {
        if (eol.Length == 0)
        {
            throw new ArgumentException("The end-of-line string must not be empty.", nameof(eol));
        }

        _eol = eol;
    }

    /// <summary>Adds received bytes and returns every frame completed by them (without the end-of-line).</summary>
    public List<byte[]> Push(ReadOnlySpan<byte> data)
    {
        if (_count + data.Length > _buffer.Length)
        {
            Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _count + data.Length));
        }

        data.CopyTo(_buffer.AsSpan(_count));
        _count += data.Length;

        var frames = new List<byte[]>();
        var start = 0;
        while (true)
        {
            var index = _buffer.AsSpan(start, _count - start).IndexOf(_eol);
            if (index < 0)
            {
                break;
            }

            frames.Add(_buffer.AsSpan(start, index).ToArray());
            start += index + _eol.Length;
        }

        if (start > 0)
        {
            Buffer.BlockCopy(_buffer, start, _buffer, 0, _count - start);
            _count -= start;
        }

        return frames;
    }

    /// <summary>payload followed by the end-of-line bytes, as one buffer so it goes out in one write.</summary>
    public static byte[] Frame(ReadOnlySpan<byte> payload, byte[] eol)
    {
        var frame = new byte[payload.Length + eol.Length];
        payload.CopyTo(frame);
        eol.CopyTo(frame, payload.Length);
        return frame;
    }
}
