/*
 * Resizes the selected elements by dragging the eight grab handles, and tracks which element the
 * pointer is over. A left press on a handle records which edges move and captures the mouse. Each
 * mouse move shifts those edges of every selected element by the pointer delta, optionally snapped
 * to the grid. Release ends the drag and restores the adorning icons. A separate hover test walks
 * elements and container children to choose an icon tooltip or a capture candidate, raising
 * mouse-position and tooltip events.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using Configuration = Valrotia.DataHubWebView.Literals.Configuration;
using IControlContainer = Valrotia.DataHubWebView.Controls.IControlContainer;
namespace Valrotia.DataHubWebView
{
	public partial class EditCanvas : Canvas, Valrotia.DataHubWebView.Controls.IPage
	{
		/// <summary>
		/// Sets each handle's cursor to match whether the selection is resizable. The cached flag
		/// skips the work when the cursors already match, and the loop body runs at most once
		/// because it stores the flag. Indexes 0 to 7 are assumed to exist.
		/// </summary>
		private void SetGrabHandleCursors(bool resizable)
		{
			while (!m_GrabHandlesReflectResizable.HasValue || m_GrabHandlesReflectResizable.Value != resizable)
			{
				if (resizable)
				{
					m_GrabHandles[0].Cursor = Cursors.SizeNWSE;

					m_GrabHandles[1].Cursor = Cursors.SizeNS;

					m_GrabHandles[2].Cursor = Cursors.SizeNESW;

					m_GrabHandles[3].Cursor = Cursors.SizeWE;

					m_GrabHandles[4].Cursor = Cursors.SizeWE;

					m_GrabHandles[5].Cursor = Cursors.SizeNESW;

					m_GrabHandles[6].Cursor = Cursors.SizeNS;

					m_GrabHandles[7].Cursor = Cursors.SizeNWSE;
				}
				else
				{
					// When not resizable, every handle loses its cursor, so the pointer looks
					// ordinary over them.
					for (int i = 0; i < m_GrabHandles.Length; i++)
					{
						m_GrabHandles[i].Cursor = null;
					}
				}

				m_GrabHandlesReflectResizable = resizable;
			}
		}

		/// <summary>
		/// Disabled handles are dimmed to a quarter opacity and stop receiving mouse input, but
		/// stay drawn. The loop always exits after one pass.
		/// </summary>
		private void SetGrabHandleHitTestVisibility(bool visible)
		{
			Shape[] grabHandles;

			while (true)
			{
				grabHandles = m_GrabHandles;

				for (int i = 0; i < grabHandles.Length; i++)
				{
					UIElement child = grabHandles[i];

					child.IsHitTestVisible = visible;

					child.Opacity = visible ? 1.0 : 0.25;
				}

				break;
			}
   		}

		/// <summary>
		/// Collapses every handle. MoveHandle is what makes a handle visible again.
		/// </summary>
		private void HideHandles()
		{
			Shape[] grabHandles;

			while (true)
			{
				grabHandles = m_GrabHandles;

				for (int i = 0; i < grabHandles.Length; i++)
				{
					UIElement child = grabHandles[i];

					child.Visibility = Visibility.Collapsed;
				}

				break;
			}
		}

		/// <summary>
		/// The enum value is used directly as the index into m_GrabHandles, and placing a handle
		/// also makes it visible.
		/// </summary>
		private void MoveHandle(EditCanvas.GrabHandle grabHandle, double x, double y)
		{
			while(true)
			{
				m_GrabHandles[(int)grabHandle].SetValue(Canvas.LeftProperty, x);

				m_GrabHandles[(int)grabHandle].SetValue(Canvas.TopProperty, y);

				m_GrabHandles[(int)grabHandle].Visibility = Visibility.Visible;

				break;
			}
		}

		private void Handle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			FrameworkElement elt = sender as FrameworkElement;
			// The handle's Tag must hold a boxed int naming its GrabHandle value; any other Tag
			// makes this cast throw.
			EditCanvas.GrabHandle tag = (EditCanvas.GrabHandle)(int)elt.Tag;

			// All four edge flags are cleared first, so a handle matching no case leaves nothing
			// to move.
			m_DragTop = m_DragLeft = m_DragRight = m_DragBottom = false;

			switch (tag)
			{
				case EditCanvas.GrabHandle.GRAB_TL:
					{
						m_DragTop = m_DragLeft = true;
						break;
					}

				case EditCanvas.GrabHandle.GRAB_TR:
					{
						m_DragTop = m_DragRight = true;
						break;
					}

				case EditCanvas.GrabHandle.GRAB_BL:
					{
						m_DragBottom = m_DragLeft = true;
						break;
					}

				case EditCanvas.GrabHandle.GRAB_BR:
					{
						m_DragBottom = m_DragRight = true;
						break;
					}

				case EditCanvas.GrabHandle.GRAB_B:
					{
						m_DragBottom = true;
						break;
					}

				case EditCanvas.GrabHandle.GRAB_R:
					{
						m_DragRight = true;
						break;
					}

				case EditCanvas.GrabHandle.GRAB_L:
					{
						m_DragLeft = true;
						break;
					}

				case EditCanvas.GrabHandle.GRAB_T:
					{
						m_DragTop = true;
						break;
					}

				default:
					{
						break;
					}
			}

			// The edge flags are set even when the selection can't be resized. The press is still
			// marked handled so it doesn't start anything on the canvas beneath.
			if (!m_IsSelectionResizable)
			{
				e.Handled = true;
				return;
			}

			// The start point is in the cover's coordinates, the same space Handle_MouseMove
			// measures in, so the two give a plain pointer delta.
			m_SizeStart = e.GetPosition(m_Cover);

			m_SizeOffset = e.GetPosition(elt);

			m_DraggingHandle = elt;
			FireSelectedElementsStartedResizingEvent();

			m_DragElement = null;

			// Capturing the handle keeps mouse-move and button-up events flowing to it even when
			// the pointer leaves its small area.
			elt.CaptureMouse();

			HideAllElementAdorningIcons();

			e.Handled = true;
		}

		/// <summary>
		/// Swallows right presses on a handle so handlers further up the route don't see them.
		/// </summary>
		private void Handle_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}

		private void Handle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// A release only ends a drag that a press started. The loop runs once because it
			// clears m_DraggingHandle.
			while (m_DraggingHandle != null)
			{
				(sender as FrameworkElement).ReleaseMouseCapture();
				m_DraggingHandle = null;
				SetElementAdorningIcons();
				FireSelectedElementsFinishedResizingEvent();
			}
		}

		private void Handle_MouseMove(object sender, MouseEventArgs e)
		{
			FrameworkElement draggingHandle = sender as FrameworkElement;

			// Holding Alt flips the canvas snap setting: with snapping on, Alt drags freely, and
			// with it off, Alt snaps. Without snapping the grid size is 1, which also serves as
			// the minimum width and height below.
			bool canvasSnapping = (Keyboard.Modifiers & ModifierKeys.Alt) != 0 ^ m_SnapToGrid;

			double gridSize = canvasSnapping ? m_GridSize : 1;

			bool gridSnapped = true;

			// Only the handle that started the drag resizes, so stray moves over other handles are
			// ignored.
			if (m_DraggingHandle == draggingHandle)
			{
				Point newSizeStart = e.GetPosition(m_Cover);

				double deltaX = newSizeStart.X - m_SizeStart.X;

				double deltaY = newSizeStart.Y - m_SizeStart.Y;

				double snapDeltaLeft = 0;
				double snapDeltaTop = 0;
				double snapDeltaRight = 0;
				double snapDeltaBottom = 0;

				foreach (DynamicElement elt in m_SelectedElements)
				{
					// Each flag multiplies the delta by 1 or 0 to choose which edges move. With
					// deltaX 15, a right drag keeps offsetX and adds 15 to width; a left drag adds
					// 15 to offsetX and takes 15 from width.
					double offsetX = Canvas.GetLeft(elt) + deltaX * (m_DragLeft ? 1 : 0);

					double offsetY = Canvas.GetTop(elt) + deltaY * (m_DragTop ? 1 : 0);

					double width = elt.Width + deltaX * (m_DragRight ? 1 : 0) - deltaX * (m_DragLeft ? 1 : 0);

					double height = elt.Height + deltaY * (m_DragBottom ? 1 : 0) - deltaY * (m_DragTop ? 1 : 0);

					if (canvasSnapping)
					{
						// Snap deltas are computed only from the first selected element, then
						// reused for the rest, so the whole selection moves by the same amount.
						if (gridSnapped)
						{
							if (m_DragLeft)
							{
								snapDeltaLeft = SnapTo(offsetX, gridSize) - offsetX;

								// The snap is folded into the new baseline, so the next move
								// measures from where the edge landed. Example with grid 10: a
								// left edge at 23 snaps to 20, giving snapDeltaLeft -3.
								newSizeStart.X += snapDeltaLeft;
							}

							if (m_DragRight)
							{
								// The right edge is snapped at offsetX plus width, and only the
								// width changes; offsetX stays put.
								snapDeltaRight = SnapTo(offsetX + width, gridSize) - offsetX - width;

								newSizeStart.X += snapDeltaRight;
							}

							if (m_DragTop)
							{
								snapDeltaTop = SnapTo(offsetY, gridSize) - offsetY;

								newSizeStart.Y += snapDeltaTop;
							}

							if (m_DragBottom)
							{
								snapDeltaBottom = SnapTo(offsetY + height, gridSize) - offsetY - height;

								newSizeStart.Y += snapDeltaBottom;
							}

							gridSnapped = false;
						}

						// These apply the snap deltas to every selected element, the first one
						// included. A left or top edge that moves also shrinks the size by the
						// same amount, so the right or bottom edge stays in place.
						offsetX += snapDeltaLeft;

						width -= snapDeltaLeft;

						offsetY += snapDeltaTop;

						height -= snapDeltaTop;

						width += snapDeltaRight;

						height += snapDeltaBottom;
					}

					// Clamps each size to at least one grid step; a left or top drag that hits
					// this limit doesn't adjust the offset.
					if (width < gridSize)
					{
						width = gridSize;
					}

					if (height < gridSize)
					{
						height = gridSize;
					}

					Canvas.SetLeft(elt, offsetX);

					Canvas.SetTop(elt, offsetY);

					elt.Width = width;

					elt.Height = height;
				}

				// Only the first selected element is reported. First throws on an empty sequence,
				// so a drag expects at least one selected element.
				DoSizeChanged(m_SelectedElements.First());

				m_SizeStart = newSizeStart;
			}
		}

		/// <summary>
		/// Rounds to the nearest multiple of gridsize, with exact halves rounding down. With grid
		/// 10: 23 becomes 20, 27 becomes 30, 25 becomes 20. For a negative value the remainder is
		/// negative, so -7 becomes 0.
		/// </summary>
		private double SnapTo(double value, double gridsize)
		{
			double valueMod = value % gridsize;

			double adjustment = valueMod > gridsize / 2 ? gridsize - valueMod : -valueMod;

			return value + adjustment;
		}

		/// <summary>
		/// Hides the icon on every element during a resize. Nothing happens while the page is
		/// loading, and the loop always exits after one pass.
		/// </summary>
		private void HideAllElementAdorningIcons()
		{
			while (!m_ProgressIndicator_IsPageCurrentlyLoading)
			{
				foreach (DynamicElement dp in GetAllDynamicElements())
				{
					dp.SetAdorningIcon(AdornmentStyle.Hide);
				}

				break;
			}
		}

		/// <summary>
		/// A null element list means every element, unless the sorted children aren't built yet, in
		/// which case nothing happens. Each element's data-binding icon is refreshed in both modes.
		/// </summary>
		private void SetElementAdorningIcons(IEnumerable<DynamicElement> elements = null, bool isChildOfSelectedGroup = false)
		{
			if (m_ProgressIndicator_IsPageCurrentlyLoading)
			{
				return;
			}

			if ((object)elements == null)
			{
				if (m_SortedChildren == null)
				{
					return;
				}

				elements = GetAllDynamicElements();
			}

			bool IsRunMode_ = IsRunMode();

			foreach (DynamicElement elt in elements)
			{
				// In run mode the adorning icon and rectangle are cleared, leaving only the
				// data-binding icon.
				if (IsRunMode_)
				{
					elt.ClearAdorningIconAndRectangle();

					elt.SetDataBindingIcon();
				}
				else
				{
					bool setAdorningIcon = false;

					// The checks run in order, and setAdorningIcon stops later checks from
					// overriding earlier ones. A locked selected element comes first, then a child
					// of a selected group, then the plain selection icon.
					if (!setAdorningIcon && Configuration.UI.DynamicElement.ShowSizeAndPositionLockedAdorningIcon && m_SelectedElements.Contains(elt)
						&& elt.EditableObjectConfig != null && elt.EditableObjectConfig.IsLocked)
					{
						elt.SetAdorningIcon(AdornmentStyle.Locked);

						setAdorningIcon = true;
					}

					if (!setAdorningIcon && isChildOfSelectedGroup && Configuration.UI.DynamicElement.ShowAdorningIconWhenSelectionIsGroup)
					{
						elt.SetAdorningIcon(AdornmentStyle.ChildOfGroup);

						setAdorningIcon = true;
					}

					if (!setAdorningIcon && m_SelectedElements.Count == 1 && Configuration.UI.DynamicElement.ShowAdorningIconWhenSelectionIsSingle 
						|| (m_SelectedElements.Count > 1 && Configuration.UI.DynamicElement.ShowAdorningIconWhenSelectionIsMultiple))
					{
						if (m_SelectedElements.Contains(elt))
						{
							bool locked = false;

							if (Configuration.UI.DynamicElement.ShowSizeAndPositionLockedAdorningIcon && elt.EditableObjectConfig != null)
							{
								locked = elt.EditableObjectConfig.IsLocked;
							}

							if (locked)
							{
								elt.SetAdorningIcon(AdornmentStyle.Locked);
							}
							else
							{
								elt.SetAdorningIcon(AdornmentStyle.Selected);
							}

							setAdorningIcon = true;
						}
					}

					// An element that received no icon has its icon and rectangle cleared, so old
					// adornments from an earlier selection don't linger.
					if (!setAdorningIcon)
					{
						elt.ClearAdorningIconAndRectangle();
					}

					elt.SetDataBindingIcon();
				}
			}
		}

		/// <summary>
		/// Recursive hover test. Only the outermost call, with enumeratingContainerChildren false,
		/// resets the capture candidate and raises the final events. Nested calls on container
		/// children share and fill the same candidate. With checkIconOnly set, only icon hits
		/// count.
		/// </summary>
		private bool CheckIfHoveringOverDynamicElement(IEnumerable<DynamicElement> elements, MouseEventArgs e, bool enumeratingContainerChildren = false, bool checkIconOnly = false)
		{
			if (!enumeratingContainerChildren)
			{
				m_DynamicElementForPossibleCapture = null;
			}

			if (elements == null)
			{
				return false;
			}

			m_DynamicElementForPossibleCaptureSavedMouseEventArgs = e;

			DynamicElementToolTipReasons reason = DynamicElementToolTipReasons.Unknown;

			AdornmentStyle adornmentStyle = AdornmentStyle.None;

			bool found = false;

			// Every element's rectangle is reset first, so only the element found below keeps a
			// highlight.
			foreach (DynamicElement elt in elements)
			{
				elt.SetAdorningRectangle();
			}

			foreach (DynamicElement elt in elements)
			{
				// Elements missing an icon, rectangle or data-binding icon are skipped.
				if (elt.AdorningIcon != null && elt.AdorningRectangle != null && elt.DataBindingIcon != null)
				{
					Rect canvasRect = Rect.Empty;

					Point canvasPt = new Point(0, 0);

					Rect iconRect = Rect.Empty;

					Point iconPt = new Point(0, 0);

					canvasRect = new Rect(0, 0, elt.Width, elt.Height);

					// Both hit tests are done in local coordinates, so the bounds are just the
					// element's or icon's own size from the origin.
					canvasPt = e.GetPosition(elt);

					// A hidden icon leaves iconRect empty, so it can't be hit.
					if (elt.AdorningIcon.Visibility == Visibility.Visible)
					{
						iconRect = new Rect(0, 0, elt.AdorningIcon.Width, elt.AdorningIcon.Height);

						iconPt = e.GetPosition(elt.AdorningIcon);
					}

					bool pt1ContainsPt2 = canvasRect != Rect.Empty && canvasRect.Contains(canvasPt);

					bool pt2ContainsPt2 = iconRect != Rect.Empty && iconRect.Contains(iconPt);

					bool foundContainer = false;

					// An icon hit wins over a body hit. The icon's Tag chooses the tooltip reason,
					// and the tooltip opens to the right of the icon.
					if (pt2ContainsPt2)
					{
						if (elt.AdorningIcon.Tag is AdornmentStyle)
						{
							switch ((AdornmentStyle)elt.AdorningIcon.Tag)
							{
								case AdornmentStyle.None:
								case AdornmentStyle.Hover:
									{
										reason = DynamicElementToolTipReasons.Unknown;
										break;
									}

								case AdornmentStyle.Selected:
									{
										reason = (m_SelectedElements.Count == 1 ? DynamicElementToolTipReasons.Selected : DynamicElementToolTipReasons.IncludedInMultipleSelection);
										adornmentStyle = AdornmentStyle.Selected;
										break;
									}

								case AdornmentStyle.Locked:
									{
										reason = (m_SelectedElements.Count == 1 ? DynamicElementToolTipReasons.Locked : DynamicElementToolTipReasons.IncludedInMultipleSelectionAndLocked);
										adornmentStyle = AdornmentStyle.Locked;
										break;
									}

								case AdornmentStyle.ChildOfGroup:
									{
										reason = DynamicElementToolTipReasons.IncludedInSelectedGroup;
										adornmentStyle = AdornmentStyle.ChildOfGroup;
										break;
									}

								case AdornmentStyle.ParameterBindingError:
									{
										reason = DynamicElementToolTipReasons.ParameterBindingError;
										adornmentStyle = AdornmentStyle.ParameterBindingError;

										break;
									}

								case AdornmentStyle.ConfigurationError:
									{
										reason = DynamicElementToolTipReasons.ConfigurationError;
										adornmentStyle = AdornmentStyle.ConfigurationError;

										break;
									}

								case AdornmentStyle.XamlError:
									{
										reason = DynamicElementToolTipReasons.XamlError;
										adornmentStyle = AdornmentStyle.XamlError;

										break;
									}

								case AdornmentStyle.PlatformSupportError:
									{
										reason = DynamicElementToolTipReasons.PlatformSupportError;
										adornmentStyle = AdornmentStyle.PlatformSupportError;

										break;
									}
							}
						}

						if (Configuration.UI.DynamicElement.ShowAdorningRectangleWhenHoveringOverAdorningIcon)
						{
							elt.SetAdorningRectangle(adornmentStyle);
						}

						if (Configuration.UI.DynamicElement.ShowToolTipWhenHoveringOverAdorningIcon)
						{
							string text;

							FireDynamicElementToolTipEvent(reason, elt, null, out text);

							SetDynamicElementToolTip(elt, text, PlacementMode.Right);
						}
					}
					else if (pt1ContainsPt2 && !checkIconOnly && m_DynamicElementForPossibleCapture == null)
					{
						IControlContainer elt2 = elt.GetInterface(typeof(IControlContainer)) as IControlContainer;

						// Children are tried from highest Z index down, so the topmost child is
						// tested first.
						IEnumerable<DynamicElement> children = elt.DynamicElementChildren.OrderByDescending(c => Canvas.GetZIndex(c));

						bool foundCurrentChildContainer = false;

						// For a container, an icon-only pass over its children runs first. If it
						// hits a child's icon, the container itself isn't made the candidate.
						if (elt.EditableObjectConfig != null && elt.EditableObjectConfig.IsContainer)
						{
							foundCurrentChildContainer = CheckIfHoveringOverDynamicElement(children, e, true, true);
						}

						if (!foundCurrentChildContainer)
						{
							// An ignored element never becomes the candidate or counts as hit
							// itself. A container that allows child selection is searched in full,
							// and a child hit there still reports found.
							if (m_DynamicElementsToIgnoreForSelect.Contains(elt))
							{
								elt.SetAdorningRectangle(AdornmentStyle.None);

								if (elt.EditableObjectConfig != null && elt.EditableObjectConfig.IsContainer)
								{
									if (elt2.CanSelectChild)
									{
										foundContainer = CheckIfHoveringOverDynamicElement(children, e, true);
									}
								}

								pt1ContainsPt2 = false;
							}
							else
							{
								// The same candidate is shown in capture style while a target
								// element is being captured, and in hover style otherwise.
								if (m_IsCapturingTargetDynamicElement)
								{
									reason = DynamicElementToolTipReasons.DynamicElementCapture;

									adornmentStyle = AdornmentStyle.DynamicElementCapture;
								}
								else
								{
									reason = DynamicElementToolTipReasons.Hover;

									adornmentStyle = AdornmentStyle.Hover;
								}

								m_DynamicElementForPossibleCapture = elt;

								m_DynamicElementForPossibleCapture.SetAdorningRectangle(adornmentStyle);

								if (reason != DynamicElementToolTipReasons.Unknown)
								{
									string text;

									FireDynamicElementToolTipEvent(reason, m_DynamicElementForPossibleCapture, null, out text);

									SetDynamicElementToolTip(m_DynamicElementForPossibleCapture, text, PlacementMode.Mouse);
								}
							}
						}
					}

					if ((pt2ContainsPt2 || (pt1ContainsPt2 && !checkIconOnly)) || foundContainer)
					{
						found = true;
					}
				}

				// Stops at the first hit, so the caller's enumeration order decides which
				// overlapping element wins.
				if (found)
				{
					break;
				}
			}

			if (!enumeratingContainerChildren)
			{
				if (found)
				{
					FireMousePositionEvent(MouseMoveMode.Hover, e.GetPosition(this), e.GetPosition(m_DynamicElementForPossibleCapture), Size.Empty, m_DynamicElementForPossibleCapture);
				}
				else
				{
					// With no hit, the tooltip is cleared and a hover event reports a zero point
					// and a null element.
					FireDynamicElementToolTipEvent(DynamicElementToolTipReasons.None);

					ClearDynamicElementToolTip();

					FireMousePositionEvent(MouseMoveMode.Hover, e.GetPosition(this), new Point(0, 0), Size.Empty, null);
				}
			}

			return found;
		}

		/// <summary>
		/// Keeps one tooltip on the cover. It is reused while the owner stays the same; a new owner
		/// clears it and gets a fresh one anchored at that owner's icon. A null owner or blank text
		/// clears the tooltip. The loop always exits after one pass.
		/// </summary>
		private void SetDynamicElementToolTip(DynamicElement owner, string text, System.Windows.Controls.Primitives.PlacementMode placement)
		{
			while (true)
			{
				if (owner != null && !string.IsNullOrWhiteSpace(text))
				{
					ToolTip toolTip = m_Cover.GetValue(ToolTipService.ToolTipProperty) as ToolTip;

					if (toolTip != null)
					{
						// The owner is kept in the tooltip's Tag so the next call can tell whether
						// the same element still owns it.
						if (toolTip.Tag != owner)
						{
							ClearDynamicElementToolTip();

							toolTip = null;
						}
					}

					if (toolTip == null)
					{
						toolTip = new ToolTip();

						ToolTipService.SetToolTip(m_Cover, toolTip);

						ToolTipService.SetPlacement(m_Cover, placement);

						ToolTipService.SetPlacementTarget(m_Cover, owner.AdorningIcon);

						toolTip.Tag = owner;
					}

					toolTip.Content = text;

					toolTip.IsOpen = true;

					break;
				}
				
				ClearDynamicElementToolTip();

				break;
			}
		}
	} // End partial class EditCanvas
} // End namespace
