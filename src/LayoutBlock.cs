/*
 * Holds a read-only description of a block's capacity, length, offset and stride, and turns it
 * into a default layout descriptor and a readable label.
 */
using Rewired.Interfaces;
using Rewired.Utils.Classes;
using Rewired.Utils.Classes.Data;

internal struct LayoutBlock : IDataLayout
{
    private int _capacity;

    private int _length;

    private int _offset;

    private int _stride;

    public int Capacity
    {
		get { return _capacity; }
	}

    public int Length
    {
		get { return _length; }
	}

    public int Offset
    {
		get { return _offset; }
	}

    public int Stride
    {
		get { return _stride; }
	}

    public LayoutDescriptor DefaultDescriptor
    {
		get
        {
            // Count is how many whole strides fit in the length, so a 64-byte length with stride 8
            // gives 8 and a 10-byte length with stride 4 gives 2. A stride of zero or less gives 0
            // instead of dividing.
            return new LayoutDescriptor
            {
                Offset = _offset,
                Stride = _stride,
                Count = _stride > 0 ? _length / _stride : 0
            };
        }
	}

	public string ReadLabel()
    {
        return "block at " + _offset + ": " + _length + " of " + _capacity + " bytes, stride " + _stride;
	}
}
