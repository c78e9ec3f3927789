// Stand-in for PlayMaker's action attributes: they hold their values and do nothing else.
using System;

namespace HutongGames.PlayMaker
{
	public class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(ActionCategory category)
		{
			Category = category.ToString();
		}

		public ActionCategoryAttribute(string category)
		{
			Category = category;
		}

		public string Category { get; private set; }
	}

	public class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }
	}

	public class RequiredFieldAttribute : Attribute
	{
	}

	public class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type)
		{
			Type = type;
		}

		public Type Type { get; private set; }
	}

	public class HasFloatSliderAttribute : Attribute
	{
		public HasFloatSliderAttribute(float minValue, float maxValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public float MinValue { get; private set; }

		public float MaxValue { get; private set; }
	}
}
