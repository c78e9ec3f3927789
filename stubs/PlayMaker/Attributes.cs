// Stand-in for PlayMaker's action attributes: they mark the actions and fields and do nothing else.
using System;

namespace HutongGames.PlayMaker
{
	public class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(ActionCategory category)
		{
		}

		public ActionCategoryAttribute(string category)
		{
		}
	}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text)
		{
		}
	}

	public class RequiredFieldAttribute : Attribute
	{
	}

	public class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type)
		{
		}
	}

	public class HasFloatSliderAttribute : Attribute
	{
		public HasFloatSliderAttribute(float minValue, float maxValue)
		{
		}
	}
}
