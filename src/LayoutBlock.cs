using Rewired.Interfaces;
using Rewired.Utils.Classes;
using Rewired.Utils.Classes.Data;

/// <summary>
/// Being a struct, every assignment or pass by value copies all four fields, so changes made to a
/// copy never reach the original.
/// </summary>
internal struct LayoutBlock : IDataLayout
{
    private int _capacity;

    private int _length;

    private int _offset;

    private int _stride;

    public int Capacity
    {
		get { return 0; }
	}

    public int Length
    {
		get { return 0; }
	}

    public int Offset
    {
		get { return 0; }
	}

    public int Stride
    {
		get { return 0; }
	}

    public LayoutDescriptor DefaultDescriptor
    {
		get
        {
            LayoutDescriptor descriptor;
            descriptor = default(LayoutDescriptor);
            return descriptor;
        }
	}

	public string ReadLabel()
    {
        return null;
	}
}
