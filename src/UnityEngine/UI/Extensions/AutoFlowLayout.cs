using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	/// <summary>
	/// Every child gets the same cellSize. Children wrap into a new row (Horizontal start) or
	/// column (Vertical start) once the next cell would overflow the padded length.
	/// </summary>
	[AddComponentMenu("Layout/Extensions/Auto Flow Layout Group")]
	public class AutoFlowLayout : LayoutGroup
	{
		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1
		}

		[Tooltip("Constrains the size of the children to the size they would have at an x amount of items. Leave at 0 to always expand them as much as possible.")]
		public int constrainChildrenSizeToSizeAtCount = 0;
		public Vector2 spacing = Vector2.zero;
		public bool ExpandHorizontalSpacing = false;
		public bool expandChilds;

		public Vector2 cellSize;

		public bool ChildForceExpandWidth;
		public bool ChildForceExpandHeight;

		public bool invertOrder = false;


		private readonly IList<RectTransform> _itemList = new List<RectTransform>();

		private float _layoutHeight;
		private float _layoutWidth;

		[SerializeField] protected Axis m_StartAxis = Axis.Horizontal;

		public Axis startAxis { get { return m_StartAxis; } set { SetProperty(ref m_StartAxis, value); } }

		/// <summary>
		/// Picks a near-square grid. Example: 10 cells in a 400x300 rect gives sqrt ≈ 3.16. Wider
		/// than tall rounds up to 4 columns, which makes 3 rows. A taller rect rounds down to 3
		/// columns and 4 rows. With constrainChildrenSizeToSizeAtCount at 9 and only 4 children,
		/// cells are sized as for 9 (3x3).
		/// </summary>
		private void CalculateCellSize()
		{
			var length = constrainChildrenSizeToSizeAtCount == 0 || rectChildren.Count >= constrainChildrenSizeToSizeAtCount ? rectChildren.Count : constrainChildrenSizeToSizeAtCount;

			float childCountWidth;
			if(rectTransform.rect.width >= rectTransform.rect.height)
			{
				childCountWidth = Mathf.CeilToInt(Mathf.Sqrt(length));   //WARNING: Sqrt is expensive :)
			}
			else
			{
				childCountWidth = Mathf.FloorToInt(Mathf.Sqrt(length));   //WARNING: Sqrt is expensive :)
			}			
			// childCountWidth is a float, so this is float division and any partial row still
			// counts as a row.
			var childCountHeight = Mathf.CeilToInt(length / childCountWidth);

			// Both sizes subtract the gaps between cells and the padding before being split.
			// Example: width 400, spacing.x 10, padding 0, 4 columns gives (400 - 30) / 4 = 92.5.
			var cellHeight = rectTransform.rect.height - (childCountHeight - 1) * spacing.y - (padding.top + padding.bottom);
			var cellWidth = rectTransform.rect.width - (childCountWidth - 1) * spacing.x - (padding.right + padding.left);
			cellSize = new Vector2(cellWidth / childCountWidth, cellHeight / childCountHeight);
		}

		public override void CalculateLayoutInputHorizontal()
		{
			if (startAxis == Axis.Horizontal)
			{
				// The base pass gathers the active children into rectChildren, and everything
				// below reads that list.
				base.CalculateLayoutInputHorizontal();

				if (expandChilds)
				{
					CalculateCellSize();
				}

				// Calculate smallest x so that biggest element fits
				var minWidth = GetGreatestMinimumChildWidth() + padding.left + padding.right;
				SetLayoutInputForAxis(minWidth, -1, -1, 0);

			}
			else
			{
				// This is a dry run. The total width of all columns is cached in _layoutWidth for
				// centre alignment and reported as min and preferred width.
				_layoutWidth = SetLayout(0, true);
			}
		}

		public override void SetLayoutHorizontal()
		{
			SetLayout(0, false);
		}

		public override void SetLayoutVertical()
		{
			SetLayout(1, false);
		}

		public override void CalculateLayoutInputVertical()
		{
			if (startAxis == Axis.Horizontal)
			{
				// This is a dry run along the cross axis. The total height is cached in
				// _layoutHeight, which middle alignment needs later.
				_layoutHeight = SetLayout(1, true);
			}
			else
			{
				base.CalculateLayoutInputHorizontal();

				if (expandChilds)
				{
					CalculateCellSize();
				}

				// Calculate smallest y so that biggest element fits
				var minHeight = GetGreatestMinimumChildHeigth() + padding.bottom + padding.top;
				SetLayoutInputForAxis(minHeight, -1, -1, 1);
			}
		}

		protected bool IsCenterAlign { get { return childAlignment == TextAnchor.LowerCenter || childAlignment == TextAnchor.MiddleCenter || childAlignment == TextAnchor.UpperCenter; } }
		protected bool IsRightAlign { get { return childAlignment == TextAnchor.LowerRight || childAlignment == TextAnchor.MiddleRight || childAlignment == TextAnchor.UpperRight; } }
		protected bool IsMiddleAlign { get { return childAlignment == TextAnchor.MiddleLeft || childAlignment == TextAnchor.MiddleRight || childAlignment == TextAnchor.MiddleCenter; } }
		protected bool IsLowerAlign { get { return childAlignment == TextAnchor.LowerLeft || childAlignment == TextAnchor.LowerRight || childAlignment == TextAnchor.LowerCenter; } }

		/// <summary>
		/// axis 0 places along x and axis 1 along y. When layoutInput is true no child is
		/// positioned, though sizeDelta is still set to cellSize. Returns the cross-axis extent.
		/// </summary>
		public float SetLayout(int axis, bool layoutInput)
		{
			float groupHeight = rectTransform.rect.height;
			float groupWidth = rectTransform.rect.width;
			float offsetX = 0f;

			float spacingX = 0f;
			float spacingY = 0f;

			//size of each row or column (depending on Axis)
			float extend = 0f;
			float extendMax = 0f;

			var groupMaxExtend = 0f;


			if (startAxis == Axis.Horizontal)
			{
				// offsetX here runs along the cross axis. It starts at the padding on the aligned
				// side, and extendMax holds the padding on the far side.
				groupMaxExtend = groupHeight;

				// subtracts padding from the group size   
				extend = groupWidth - padding.left - padding.right;

				if (IsLowerAlign)
				{
					offsetX = padding.bottom;
					extendMax = padding.top;
				}
				else
				{
					offsetX = padding.top;
					extendMax = padding.bottom;
				}

				// The swap is deliberate: spacingX separates rows, and spacingY separates cells
				// within a row.
				spacingX = spacing.y;
				spacingY = spacing.x;
			}
			else if (startAxis == Axis.Vertical)
			{
				groupMaxExtend = groupWidth;
				extend = groupHeight - padding.top - padding.bottom;

				if (IsRightAlign)
				{
					offsetX = padding.right;
					extendMax = padding.left;
				}
				else
				{
					offsetX = padding.left;
					extendMax = padding.right;
				}

				spacingX = spacing.x;
				spacingY = spacing.y;
			}

			//to store the longest col/row so we can then increase the offset
			float longestMin = 0f;

			//Size of the row/column that is currently being built
			float currentExtend = 0f;

			for (var i = 0; i < rectChildren.Count; i++)
			{
				int childIndex = i;           //we start with the left most for rows and top most for cols

				var child = rectChildren[childIndex];         //get our child
				float size = 0;
				float minSize = 0;

				if (startAxis == Axis.Horizontal)
				{
					if (invertOrder)
					{
						if (IsLowerAlign)
						{
							// With bottom alignment, invertOrder walks the children from last to
							// first.
							childIndex = rectChildren.Count - 1 - i;   //reverse the order we start if its the bottom of the view
						}
						else
						{
							childIndex = i;
						}
					}
					//get our child
					child = rectChildren[childIndex];

					size = cellSize.x;       //we are breaking on width
					minSize = cellSize.y;

					// Forcing every child to cellSize gives all cells in a line the same size and
					// minSize.
					child.sizeDelta = cellSize;

				}
				else if (startAxis == Axis.Vertical)
				{
					if (invertOrder)
					{
						if (IsRightAlign)
						{
							childIndex = rectChildren.Count - 1 - i;   //reverse the order we start if its the right of the view
						}
						else
						{
							childIndex = i;
						}
					}
					//get our child
					child = rectChildren[childIndex];

					size = cellSize.y;    //we are breaking on height
					minSize = cellSize.x;

					child.sizeDelta = cellSize;
				}

				// if we're past the extend, build a row/col and start a new accumulation
				if (currentExtend + size > extend && !Mathf.Approximately(currentExtend + size, extend))
				{
					//add our spacing before we write out;
					currentExtend -= spacingY;

					if (!layoutInput)
					{
						if (startAxis == Axis.Horizontal)
						{
							var yOffset = CalculateRowVerticalOffset(groupMaxExtend, offsetX, longestMin);
							LayoutRow(_itemList, currentExtend, longestMin, extend, padding.left, yOffset, axis);
						}
						else if (startAxis == Axis.Vertical)
						{
							var xOffset = CalculateColHorizontalOffset(groupMaxExtend, offsetX, longestMin);
							LayoutCol(_itemList, longestMin, currentExtend, extend, xOffset, padding.top, axis);
						}
					}

					//Clear items
					_itemList.Clear();

					//Increase the size with the longest item
					offsetX += longestMin;
					offsetX += spacingX;

					//reset
					longestMin = 0f;
					currentExtend = 0f;
				}

				// Adding size to the current row/column
				currentExtend += size;

				//Always add our child to the row/col even if its the only child in it, it will make sense in a bit ;)
				_itemList.Add(child);      //Add the child to the row/column list

				//check if its the bigger than the smallest item required for next expand
				if (minSize > longestMin)
				{
					longestMin = minSize;
				}

				//Dont have spacing after the last one on the current extend
				if (i == rectChildren.Count - 1)
				{
					continue;
				}

				//I think this is the common failure for most people, we are NOT checking this on the last one as it will not work
				currentExtend += spacingY;
			}

			//write out last row/col going back!
			if (!layoutInput)
			{
				if (startAxis == Axis.Horizontal)
				{
					var yOffset = CalculateRowVerticalOffset(groupHeight, offsetX, longestMin);
					currentExtend -= spacingY;
					LayoutRow(_itemList, currentExtend, longestMin, extend - (ChildForceExpandWidth ? 0 : spacingY), padding.left, yOffset, axis);
				}
				else if (startAxis == Axis.Vertical)
				{
					var xOffset = CalculateColHorizontalOffset(groupWidth, offsetX, longestMin);
					currentExtend -= spacingY;
					LayoutCol(_itemList, longestMin, currentExtend, extend - (ChildForceExpandHeight ? 0 : spacingY), xOffset, padding.top, axis);
				}
			}

			//Clear items
			_itemList.Clear();

			//Increase the size with the longest item
			offsetX += longestMin;

			// Example: 3 rows of 80 with spacing 10 and padding 5 and 5 give 5+80+10+80+10+80+5 =
			// 270.
			offsetX += extendMax;

			if (layoutInput)
			{
				// Min and preferred both take the measured extent. -1 leaves flexible size unset.
				SetLayoutInputForAxis(offsetX, offsetX, -1, axis);
			}

			return offsetX;
		}

		/// <summary>
		/// Bottom alignment measures from the bottom edge. Middle alignment centres the whole block
		/// using _layoutHeight, so CalculateLayoutInputVertical must have run first.
		/// </summary>
		private float CalculateRowVerticalOffset(float groupHeight, float yOffset, float currentRowHeight)
		{
			if (IsLowerAlign)
			{
				return groupHeight - yOffset - currentRowHeight;
			}
			else if (IsMiddleAlign)
			{
				return groupHeight * 0.5f - _layoutHeight * 0.5f + yOffset;
			}
			else
			{
				return yOffset;
			}
		}

		private float CalculateColHorizontalOffset(float groupWidth, float xOffset, float currentColWidth)
		{
			if (IsRightAlign)
			{
				return groupWidth - xOffset - currentColWidth;
			}
			else if (IsCenterAlign)
			{
				return groupWidth * 0.5f - _layoutWidth * 0.5f + xOffset;
			}
			else
			{
				return xOffset;
			}
		}

		protected void LayoutRow(IList<RectTransform> contents, float rowWidth, float rowHeight, float maxWidth, float xOffset, float yOffset, int axis)
		{
			float xPos = xOffset;

			if (!ChildForceExpandWidth && IsCenterAlign)
			{
				xPos += (maxWidth - rowWidth) * 0.5f;
			}
			else if (!ChildForceExpandWidth && IsRightAlign)
			{
				xPos += (maxWidth - rowWidth);
			}

			var extraWidth = 0f;
			var spacingWidth = 0f;

			if (ChildForceExpandWidth)
			{
				// Leftover space is shared by the cells. Example: maxWidth 300, rowWidth 200, 4
				// cells makes each cell 25 wider.
				extraWidth = (maxWidth - rowWidth) / _itemList.Count;
			}
			else if (ExpandHorizontalSpacing)
			{

				// Leftover space goes into the gaps instead. Example: 300 - 200 over 3 gaps is
				// about 33.3 each.
				spacingWidth = (maxWidth - rowWidth) / (_itemList.Count - 1);
				//Start further left
				if (_itemList.Count > 1)
				{
					if (IsCenterAlign)
					{
						xPos -= (spacingWidth * 0.5f) * (_itemList.Count - 1);
					}
					else if (IsRightAlign)
					{
						xPos -= (spacingWidth) * (_itemList.Count - 1);
					}
				}
			}

			for (var j = 0; j < _itemList.Count; j++)
			{
				// A bottom-aligned row is filled in reverse order.
				var rowChildIndex = IsLowerAlign ? _itemList.Count - 1 - j : j;

				var rowChild = _itemList[rowChildIndex];

				var itemWidth = (cellSize.x + extraWidth);
				var itemHeight = cellSize.y;
				if (ChildForceExpandHeight)
				{
					itemHeight = rowHeight;
				}

				// A cell is never wider than the line it sits in.
				itemWidth = Mathf.Min(itemWidth, maxWidth);

				var yPos = yOffset;

				if (IsMiddleAlign)
				{
					yPos += (rowHeight - itemHeight) * 0.5f;
				}
				else if (IsLowerAlign)
				{
					yPos += (rowHeight - itemHeight);
				}
				if(ExpandHorizontalSpacing && j > 0)
				{
					xPos += spacingWidth;
				}

				// Each pass sets only one axis, because the layout system runs the horizontal and
				// vertical passes separately.
				if (axis == 0)
				{
					SetChildAlongAxis(rowChild, 0, xPos, itemWidth);
				}
				else
				{
					SetChildAlongAxis(rowChild, 1, yPos, itemHeight);
				}

				if (j < _itemList.Count - 1)
				{
					xPos += itemWidth + spacing.x;
				}
			}
		}

		/// <summary>
		/// The column counterpart of LayoutRow, with x and y swapped. Here ExpandHorizontalSpacing
		/// spreads vertical gaps.
		/// </summary>
		protected void LayoutCol(IList<RectTransform> contents, float colWidth, float colHeight, float maxHeight, float xOffset, float yOffset, int axis)
		{
			float yPos = yOffset;

			if (!ChildForceExpandHeight && IsMiddleAlign)
			{
				yPos += (maxHeight - colHeight) * 0.5f;
			}
			else if (!ChildForceExpandHeight && IsLowerAlign)
			{
				yPos += (maxHeight - colHeight);
			}

			var extraHeight = 0f;
			var spacingHeight = 0f;

			if (ChildForceExpandHeight)
			{
				extraHeight = (maxHeight - colHeight) / _itemList.Count;
			}
			else if(ExpandHorizontalSpacing)
			{
				spacingHeight = (maxHeight - colHeight) / (_itemList.Count - 1);
				//Start slightly higher
				if(_itemList.Count > 1)
				{	
				    if (IsMiddleAlign)
				    {
						yPos -= (spacingHeight * 0.5f) * (_itemList.Count - 1);
				    }
				    else if (IsLowerAlign)
				    {
						yPos -= (spacingHeight) * (_itemList.Count - 1);
				    }
				}
			}

			for (var j = 0; j < _itemList.Count; j++)
			{
				var rowChildIndex = IsRightAlign ? _itemList.Count - 1 - j : j;

				var rowChild = _itemList[rowChildIndex];

				var itemWidth = cellSize.x;
				var itemHeight = (cellSize.y + extraHeight);
				if (ChildForceExpandWidth)
				{
					itemWidth = colWidth;
				}
				itemHeight = Mathf.Min(itemHeight, maxHeight);

				var xPos = xOffset;
				if (IsCenterAlign)
				{
					xPos += (colWidth - itemWidth) * 0.5f;
				}
				else if (IsRightAlign)
				{
					xPos += (colWidth - itemWidth);
				}
				if (ExpandHorizontalSpacing && j > 0)
				{
					yPos += spacingHeight;
				}


				if (axis == 0)
				{
					SetChildAlongAxis(rowChild, 0, xPos, itemWidth);
				}
				else
				{
					SetChildAlongAxis(rowChild, 1, yPos, itemHeight);
				}

				if (j < _itemList.Count - 1)
				{
					yPos += itemHeight + spacing.y;
				}
			}
		}

		/// <summary>
		/// Returns 0 when there are no children.
		/// </summary>
		public float GetGreatestMinimumChildWidth()
		{
			var max = 0f;

			for (var i = 0; i < rectChildren.Count; i++)
			{
				max = Mathf.Max(LayoutUtility.GetMinWidth(rectChildren[i]), max);
			}

			return max;
		}

		public float GetGreatestMinimumChildHeigth()
		{
			var max = 0f;

			for (var i = 0; i < rectChildren.Count; i++)
			{
				max = Mathf.Max(LayoutUtility.GetMinHeight(rectChildren[i]), max);
			}

			return max;
		}

	}
}
