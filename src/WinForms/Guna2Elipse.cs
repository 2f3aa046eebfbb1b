/*
 * Gives a control or form rounded corners by setting its Region to a rounded-rectangle region from
 * CreateRoundRectRgn. Setting TargetControl restores the previous target's default region, hooks
 * the new target's Resize event and rounds it at once. Resizes and radius changes only start a 200
 * ms timer, whose tick rebuilds the region at the current size and stops the timer. Clear and
 * Dispose unhook the handler, restore the default region and drop the target.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Guna.UI2.WinForms;

[ToolboxItem(true)]
[Description("A component to apply radius to the winform edges")]
public class Guna2Elipse : Component
{
	private IContainer components;

	private Timer timer1;

	private Control _targetControl;

	private Region defaultRegion;

	private Region roundedRegion;

	private int borderRadius = 6;

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Clear runs before components are disposed, so the target loses its handler and
			// rounding while the timer still exists.
			Clear();
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new Container();
		timer1 = new Timer(components);
		timer1.Interval = 200;
		timer1.Tick += new EventHandler(timer1_Tick);
	}

	public Guna2Elipse()
	{
		InitializeComponent();
	}

	public Guna2Elipse(IContainer container)
	{
		container.Add(this);
		InitializeComponent();
	}

	public Guna2Elipse(Control control)
	{
		InitializeComponent();
		SetElipse(control);
	}

	public Guna2Elipse(Control control, int borderRadius)
	{
		InitializeComponent();
		SetElipse(control, borderRadius);
	}

	[Browsable(true)]
	[DefaultValue(6)]
	[Description("The curve angle of the control on all angles.")]
	public int BorderRadius
	{
		get
		{
			return borderRadius;
		}
		set
		{
			// The new radius takes effect on the next timer tick; with no target it is only
			// stored.
			borderRadius = value;
			if (_targetControl != null)
			{
				timer1.Start();
			}
		}
	}

	[Browsable(true)]
	[DefaultValue(typeof(Control), "")]
	[Description("The target control to apply curves to the edges")]
	public Control TargetControl
	{
		get
		{
			return _targetControl;
		}
		set
		{
			setElipse(value);
			timer1.Start();
		}
	}

	public void SetElipse(Control control)
	{
		TargetControl = control;
	}

	public void SetElipse(Control control, int borderRadius)
	{
		// The radius is stored before the target is set, so the immediate rounding in setElipse
		// already uses it.
		this.borderRadius = borderRadius;
		TargetControl = control;
	}

	public void Clear()
	{
		setCurve(attach: false);
	}

	private void setElipse(Control control)
	{
		if (_targetControl != null)
		{
			setCurve(attach: false);
		}
		_targetControl = control;
		if (_targetControl != null)
		{
			setCurve(attach: true);
		}
	}

	private void setCurve(bool attach)
	{
		if (_targetControl == null)
		{
			return;
		}
		Form form = _targetControl as Form;
		if (attach)
		{
			if (form != null)
			{
				// Attaching to a form removes its border, and detaching never puts the border
				// back.
				if (form.FormBorderStyle != FormBorderStyle.None)
				{
					form.FormBorderStyle = FormBorderStyle.None;
				}
				form.Resize += targetControl_Resize;
			}
			else
			{
				_targetControl.Resize += targetControl_Resize;
			}
			applyRadius(borderRadius);
		}
		else
		{
			if (form != null)
			{
				form.Resize -= targetControl_Resize;
			}
			else
			{
				_targetControl.Resize -= targetControl_Resize;
			}
			resetRegion();
			_targetControl = null;
		}
	}

	private void targetControl_Resize(object sender, EventArgs e)
	{
		timer1.Start();
	}

	private void applyRadius(int radius)
	{
		if (_targetControl == null)
		{
			return;
		}
		if (radius == 0)
		{
			roundedRegion = createRegion(0);
			resetRegion();
			return;
		}
		try
		{
			// The last two arguments are the corner ellipse's width and height, so a radius of 6
			// cuts each corner along a 6 by 6 ellipse; any failure falls back to square corners.
			roundedRegion = createRegion(radius);
		}
		catch
		{
			roundedRegion = createRegion(0);
		}
		_targetControl.Region = roundedRegion;
	}

	// The Region keeps its own copy of the native region, so the handle is released once it is read.
	private Region createRegion(int radius)
	{
		IntPtr hrgn = Guna.UI2.WinForms.Helpers.WinApi.CreateRoundRectRgn(0, 0, _targetControl.Width, _targetControl.Height, radius, radius);
		Region region = Region.FromHrgn(hrgn);
		region.ReleaseHrgn(hrgn);
		return region;
	}

	private void resetRegion()
	{
		if (_targetControl == null)
		{
			return;
		}
		// A fresh control's Region is captured once and reused as the shape that undoes the
		// rounding.
		if (defaultRegion == null)
		{
			Control control = new Control();
			defaultRegion = control.Region;
			control.Dispose();
		}
		if (_targetControl.Region != defaultRegion)
		{
			_targetControl.Region = defaultRegion;
		}
	}

	private void timer1_Tick(object sender, EventArgs e)
	{
		// The target's size is read at tick time, so the region matches the control after the
		// resize.
		applyRadius(borderRadius);
		timer1.Stop();
	}
}
