/*
 * Runs a design canvas where the user places page elements, then selects, drags, aligns, layers,
 * copies, pastes and deletes them, with an undo/redo history. Elements arrive by drag-and-drop, by
 * paste, or through AddElement from an ElementInfo. Each path adds the control to both
 * canvas.Children and _listEl and wires its mouse, context-menu and PTChanged handlers. Mouse
 * handlers keep selectedElements current, and its changes switch the alignment buttons, the resize
 * permission and the dashed group border. Each editing action builds a list of OperateCmd objects
 * and hands it to recordCmd, and executeUndo and executeRedo move those lists between two stacks
 * and replay them through doCmdList.
 */
using DSP.Config;
using DSP.Models;
using DSP.Protocol;
using DSP.Theme.Controls;
using DSP.User.Models;
using DSP.View.UserControls.RCP;
using DSP.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
namespace DSP.View.UserElement
{
    /// <summary>
    /// us_editPannel.xaml 的交互逻辑
    /// </summary>
    public partial class us_editPannel : UserControl
    {
        /// <summary>
        /// Set by a left-button press on an element. Cleared on left release or by a press on the
        /// bare canvas. chan_MouseMove drags the selection only while it is true, so moving the
        /// pointer over an element without pressing does nothing.
        /// </summary>
        bool isMouseDown = false;
        /// <summary>
        /// Canvas point of the last processed pointer position. A press on an element sets it, and
        /// chan_MouseMove measures each step from it and then moves it forward.
        /// </summary>
        Point StartPoint;
        /// <summary>
        /// The current selection. Its CollectionChanged event runs onSelectionChanged, so every
        /// Add, Remove and Clear updates the alignment buttons, the CanResize flags and the group
        /// border. Each element's own IsSelected flag is set separately by whichever method changes
        /// this collection, so the two must be changed together.
        /// </summary>
        public ObservableCollection<DragBaseElement> selectedElements = new ObservableCollection<DragBaseElement>();

        /// <summary>
        /// Every element placed on the canvas, not counting the temporary selection band. It is
        /// used by select-all, band selection, the z-order extremes, channel index numbering, IP
        /// replacement and the Last() lookups after AddElement.
        /// </summary>
        public List<DragBaseElement> _listEl = new List<DragBaseElement>();
        /// <summary>
        /// The last spacing confirmed in the interval dialog. It starts at 0 and is handed back to
        /// the dialog as its starting value the next time it opens.
        /// </summary>
        private double alignInterval;
        /// <summary>
        /// Each entry is the whole command list of one user action. A single undo therefore reverts
        /// a group drag, a multi-element paste, a delete or an alignment as one step.
        /// </summary>
        Stack<List<OperateCmd>> undoCmdStack = new Stack<List<OperateCmd>>();
        /// <summary>
        /// Lists moved here by executeUndo. recordCmd empties this stack whenever a new action,
        /// rather than a redo, is recorded.
        /// </summary>
        Stack<List<OperateCmd>> redoCmdStack = new Stack<List<OperateCmd>>();
        /// <summary>
        /// False until the first non-zero move event of a drag. While false, chan_MouseMove starts
        /// a fresh command list and captures each element's old position. chan_MouseUp resets it.
        /// </summary>
        bool isMove = false;
        /// <summary>
        /// Commands gathered during the current drag. chan_MouseUp records them and then replaces
        /// the list.
        /// </summary>
        List<OperateCmd> cmdList = new List<OperateCmd>();
        /// <summary>
        /// Dashed box that UpdateResizeSize sizes and places over the bounding box of a
        /// multi-selection.
        /// </summary>
        us_resizeBox resizeBorder = new us_resizeBox();
        /// <summary>
        /// Distance in canvas units that one arrow key press moves the selection. It is public, so
        /// owners of the panel can change the step.
        /// </summary>
        public double deltaPos = 1;

        /// <summary>
        /// 撤销、重做是否可用（与撤销、重做按钮一致；设计窗口据此设置它的按钮）
        /// </summary>
        public NotifyValue<bool> UnDoEnable = new NotifyValue<bool>();
        /// <summary>
        /// Mirrors btn_redo.IsEnabled, as UnDoEnable mirrors the undo button, through the
        /// IsEnabledChanged handlers set in the constructor.
        /// </summary>
        public NotifyValue<bool> ReDoEnable = new NotifyValue<bool>();

        /// <summary>
        /// The button handlers are attached before initState runs, so the disabling done there also
        /// reaches UnDoEnable and ReDoEnable, and later enable and disable calls on the buttons are
        /// passed on as well.
        /// </summary>
        public us_editPannel()
        {
            InitializeComponent();
            btn_undo.IsEnabledChanged += (s, e) => UnDoEnable.Value = btn_undo.IsEnabled;
            btn_redo.IsEnabledChanged += (s, e) => ReDoEnable.Value = btn_redo.IsEnabled;
            initState();
            registerEvents();
        }

        /// <summary>
        /// Puts the panel in its empty state: no selection, so alignment is off, and no history, so
        /// undo and redo are off.
        /// </summary>
        private void initState()
        {
            setAlignButtonsEnabled(false);
            btn_undo.IsEnabled = false;
            btn_redo.IsEnabled = false;
        }

        /// <summary>
        /// 对齐按钮是否可用（前三个按钮不受影响）
        /// </summary>
        /// <param name="enabled"></param>
        private void setAlignButtonsEnabled(bool enabled)
        {
            // Counts toolbar children by position, so the skip below depends on the order of
            // children in pannel_toolButtons.
            int index = 0;
            foreach (UIElement item in pannel_toolButtons.Children)
            {
                // The first three toolbar children, undo, redo and the separator, are skipped.
                // Only the alignment buttons follow the selection count.
                if (index > 2)
                {
                    item.IsEnabled = enabled;
                }
                index++;
            }
        }

        /// <summary>
        /// Attaches the context-menu handler, which enables or disables menu items, and the
        /// selection-change handler that keeps the toolbar and resize state in step with
        /// selectedElements.
        /// </summary>
        private void registerEvents()
        {
            canvas.ContextMenuOpening += canvas_ContextMenuOpening;
            selectedElements.CollectionChanged += selectedElements_CollectionChanged;
        }

        /// <summary>
        /// Runs on every Add, Remove and Clear of selectedElements, whatever the kind of change.
        /// </summary>
        private void selectedElements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            onSelectionChanged();
        }

        /// <summary>
        /// Recomputes selection-dependent state from the current count only. Elements that have
        /// just left the selection keep the CanResize value they had. With an empty selection no
        /// element is touched and the alignment buttons are turned off.
        /// </summary>
        private void onSelectionChanged()
        {
            // Alignment needs at least two elements. While more than one element is selected,
            // resizing is turned off so handles on single elements do not act on the group.
            if (selectedElements.Count > 1)
            {
                setAlignButtonsEnabled(true);
                foreach (var chan in selectedElements)
                {
                    chan.CanResize = false;
                }
            }
            else
            {
                setAlignButtonsEnabled(false);
                if (selectedElements.Count == 1)
                {
                    selectedElements[0].CanResize = true;
                }
            }
            // UpdateResizeSize acts only with two or more elements selected, so with zero or one
            // the dashed border keeps its last size and position.
            UpdateResizeSize();
        }

        /// <summary>
        /// 更新虚线框的位置大小（针多选框）
        /// </summary>
        private void UpdateResizeSize()
        {
            // This sets the dashed border to the bounding box of all selected elements. Example:
            // elements at (10,10) sized 20x20 and at (50,30) sized 10x10 give a border at (10,10)
            // of size 50x30.
            if (selectedElements.Count > 1)
            {
                // PT gives each element's top-left corner, and ActualWidth and ActualHeight its
                // size. An element that WPF has not yet laid out therefore adds only its corner
                // point to the bounding box.
                double left = selectedElements.Min(u => u.PT.X);
                double top = selectedElements.Min(u => u.PT.Y);
                double right = selectedElements.Max(u => u.PT.X + u.ActualWidth);
                double bottom = selectedElements.Max(u => u.PT.Y + u.ActualHeight);
                resizeBorder.Width = right - left;
                resizeBorder.Height = bottom - top;
                Canvas.SetLeft(resizeBorder, left);
                Canvas.SetTop(resizeBorder, top);
            }
        }

        /// <summary>
        /// Handles a press on any placed element. It stores the press point and updates the
        /// selection: Ctrl toggles the pressed element in or out, and a plain press either keeps
        /// the current group or replaces it with this one element.
        /// </summary>
        private void chan_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragBaseElement item = sender as DragBaseElement;
            // The handler is attached only to element controls, but any sender that is not a
            // DragBaseElement is ignored.
            if (item == null)
            {
                return;
            }
            // Only a left press arms dragging. StartPoint and the selection are updated for any
            // button, so a right-click still selects the element that its context menu will act
            // on.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                isMouseDown = true;
            }
            StartPoint = e.GetPosition(canvas);
            // With Ctrl, each press flips the element's membership. Example: Ctrl-clicking A and
            // then B selects both, and Ctrl-clicking A again leaves only B.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (item.IsSelected)
                {
                    selectedElements.Remove(item);
                    item.IsSelected = false;
                }
                else if (!item.IsSelected)
                {
                    selectedElements.Add(item);
                    item.IsSelected = true;
                }
            }
            else
            {
                // The flag is set before the membership test, so an element already in the group
                // just stays marked.
                item.IsSelected = true;
                // Without Ctrl, pressing an element that is already selected keeps the whole
                // selection, so a group can be dragged together. Pressing an unselected element
                // replaces the selection with that element alone.
                if (!selectedElements.Any(u => u.ID == item.ID))
                {
                    // The test above matches by ID rather than by reference. Every previously
                    // selected element is unmarked before the collection is cleared, so none keeps
                    // a stale selection highlight.
                    foreach (var chan in selectedElements)
                    {
                        chan.IsSelected = false;
                    }
                    selectedElements.Clear();
                    selectedElements.Add(item);
                }
            }
        }
        /// <summary>
        /// Drags the whole selection by the pointer's offset since the last event, but only after a
        /// left press on an element and while the left button stays down. Example: StartPoint
        /// (100,50) and pointer (103,48) move every selected element by (3,-2), and StartPoint
        /// becomes (103,48).
        /// </summary>
        private void chan_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The position is measured against the canvas, the same reference as
                    // StartPoint and the elements' PT values.
                    Point p = e.GetPosition(canvas);
                    double deltax = p.X - StartPoint.X;
                    double deltay = p.Y - StartPoint.Y;
                    // A zero-length move returns before isMove is set, so a click without motion
                    // creates no command list and no undo entry.
                    if (deltax== 0 && deltay == 0)
                    {
                        return;
                    }
                  
                    if (selectedElements.Count == 1)
                    {
                        // A lone selected element that is being resized, with SizeType other than
                        // RESIZE_NONE, is not dragged. This keeps a resize gesture from also
                        // moving the element.
                        if (selectedElements[0].SizeType == SizeType.RESIZE_NONE)
                        { }
                        else
                        {
                            return;
                        }
                    }
                    // Each drag starts its own list, so two separate drags become two separate
                    // undo entries.
                    if (!isMove)
                    {
                        cmdList = new List<OperateCmd>();
                    }
                    foreach (var chan in selectedElements)
                    {
                        if (!isMove)
                        {
                            // The old position is captured only on the first move event of a drag.
                            // Later events only update NewValue, so one drag produces one undo
                            // entry holding the position from before the drag began.
                            var cmd = new OperateCmd() { OldValue = chan.PT, OperateObj = chan, OperateType = Enum_OperateType.POSITION, ParentObj = canvas };
                            cmdList.Add(cmd);
                        }
                        // Only PT is changed here. The Canvas attached properties are set by
                        // el_PTChanged when the element raises PTChanged.
                        chan.PT = new Point(chan.PT.X + deltax, chan.PT.Y+deltay);
                        // Finds the command created for this element on the first event of the
                        // drag. NewValue is overwritten on every event, so it ends as the position
                        // at release.
                        var thiscmd = cmdList.FirstOrDefault(u => u.OperateObj.Equals(chan));
                        if(thiscmd!=null)
                        {
                            thiscmd.NewValue = chan.PT;
                        }
                    }
                    isMove = true;
                    // StartPoint is moved to the current point, so each event applies only the
                    // delta since the previous event. Without this, every step would add the whole
                    // distance from the press point again.
                    StartPoint = p;
                }
            }
        }

        /// <summary>
        /// Shifts every selected element by the given offset through PT. No command is built, so
        /// these moves do not enter the undo history.
        /// </summary>
        public void moveElements(double deltax, double deltay)
        {
            foreach (var chan in selectedElements)
            {
                chan.PT = new Point(chan.PT.X + deltax, chan.PT.Y + deltay);
            }
        }
        /// <summary>
        /// 记录操作命令
        /// </summary>
        /// <param name="listCmd"></param>
        /// <param name="isRedo">是否重做</param>
        private void recordCmd(List<OperateCmd> listCmd, bool isRedo)
        {
            // Any new action clears the redo history. A redo re-records its list with isRedo set
            // to true, so the rest of the redo stack is kept. Empty or null lists are never
            // pushed.
            if (!isRedo && redoCmdStack.Count > 0)
            {
                // The redo stack is emptied even when listCmd turns out to be null or empty below,
                // so an action that changes nothing still discards pending redos.
                redoCmdStack.Clear();
            }
            if (listCmd != null && listCmd.Count > 0)
            {
                // Pushing turns the undo button on, and the constructor's handler passes that on
                // to UnDoEnable.
                undoCmdStack.Push(listCmd);
                btn_undo.IsEnabled = true;
            }
        }
        /// <summary>
        /// Stack.Pop throws InvalidOperationException on an empty stack, so callers check Count
        /// first, as executeUndo does.
        /// </summary>
        private List<OperateCmd> popUndoCmdStack()
        {
            // The undo button is disabled just before the last entry is popped, so its state
            // matches the stack once the entry is gone.
            if (undoCmdStack.Count == 1)
            {
                btn_undo.IsEnabled = false;
            }
            return undoCmdStack.Pop();
        }
        /// <summary>
        /// Empty or null lists are not pushed, so the redo button is enabled only when there is
        /// something to redo.
        /// </summary>
        private void pushRedoCmdStack(List<OperateCmd> listCmd)
        {
            if (listCmd != null && listCmd.Count > 0)
            {
                redoCmdStack.Push(listCmd);
                btn_redo.IsEnabled = true;
            }
        }
        /// <summary>
        /// Like popUndoCmdStack, this must not be called on an empty stack, and executeRedo checks
        /// Count before calling it.
        /// </summary>
        private List<OperateCmd> popRedoCmdStack()
        {
            // The redo button is disabled when its last entry is popped, matching the undo stack's
            // behavior.
            if (redoCmdStack.Count == 1)
            {
                btn_redo.IsEnabled = false;
            }
            return redoCmdStack.Pop();
        }

        /// <summary>
        /// Undoes the newest action. The list is replayed through doCmdList, which restores each
        /// command's OldValue, and is then moved to the redo stack. Example: after a drag from
        /// (10,10) to (40,10), undo sets PT and the canvas position back to (10,10). With an empty
        /// stack nothing happens.
        /// </summary>
        public void executeUndo()
        {
            if (undoCmdStack.Count > 0)
            {
                var listcmd = popUndoCmdStack();
                doCmdList(listcmd);//执行命令操作
                pushRedoCmdStack(listcmd);//添加到重做集合
            }
        }
        /// <summary>
        /// Takes the newest undone list, passes it through doCmdList again and pushes it back onto
        /// the undo stack. Passing isRedo as true keeps the remaining redo entries available.
        /// </summary>
        public void executeRedo()
        {
            if (redoCmdStack.Count > 0)
            {
                var listcmd = popRedoCmdStack();
                doCmdList(listcmd);
                recordCmd(listcmd, true);
            }
        }
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="listCmd"></param>
        private void doCmdList(List<OperateCmd> listCmd)
        {
            // Commands are applied in list order. The switch runs only when OperateObj is a
            // DragBaseElement, but DoEvents is called on every command, whatever its target.
            foreach (var cmd in listCmd)
            {
                var el = cmd.OperateObj as DragBaseElement;
                if (el != null)
                {
                    switch (cmd.OperateType)
                    {
                        case Enum_OperateType.NEW_REMOVE:
                            doCmdNewOrRemove(cmd);
                            break;
                        case Enum_OperateType.POSITION:
                            doCmdPostion(cmd);
                            break;
                        case Enum_OperateType.PROPERTY:
                            doCmdProperty(cmd);
                            break;
                    }
                }
                //其它类型的操作
                cmd.DoEvents();
            }
        }
        /// <summary>
        /// Handles undo of creations and deletions, using OldValue to choose between taking the
        /// element off the canvas and putting it back.
        /// </summary>
        private void doCmdNewOrRemove(OperateCmd cmd)
        {
            var el = cmd.OperateObj as DragBaseElement;
            if (el != null)
            {
                // OldValue holds the state to restore. A paste or drop stores REMOVE, so undoing
                // it takes the element away. A delete stores NEW, so undoing it puts the element
                // back.
                var type = (Enum_NewRemoveType)cmd.OldValue;
                // The cast above needs OldValue to hold a boxed Enum_NewRemoveType; unboxing a
                // null OldValue throws NullReferenceException. Paste, drop and delete always fill
                // it.
                switch (type)
                {
                    case Enum_NewRemoveType.REMOVE:
                        {
                            if (cmd.ParentObj is Canvas)//从画布中移除
                            {
                                var parentcanvas = cmd.ParentObj as Canvas;
                                // Both the removal and the restore act only when ParentObj is a
                                // Canvas. Other parent types leave the element where it is.
                                parentcanvas.Children.Remove(el);
                                // A removed element is also dropped from the copy buffer, so a
                                // later paste cannot bring back an element that was taken off the
                                // canvas.
                                CommonData._listCopyedEl.Remove(el);
                                // Taking the element out of _listEl keeps it out of select-all,
                                // band selection and z-order calculations while it is off the
                                // canvas.
                                _listEl.Remove(el);
                            }
                        }
                        break;
                    case Enum_NewRemoveType.NEW:
                        {
                            if (cmd.ParentObj is Canvas)//添加到到画布中
                            {
                                var parentcanvas = cmd.ParentObj as Canvas;
                                // The Contains check keeps an element from being added to the
                                // canvas twice. Its Left and Top are always reset from PT, because
                                // the element may have been detached while its position changed.
                                if (!parentcanvas.Children.Contains(el))
                                {
                                    // The element is added back to _listEl only when it was
                                    // missing from the canvas, so repeating the restore cannot
                                    // create duplicate list entries.
                                    parentcanvas.Children.Add(el);
                                    // A restored element comes back unmarked and is not added to
                                    // selectedElements, so it must be clicked before it can be
                                    // dragged or aligned.
                                    el.IsSelected = false;
                                    _listEl.Add(el);
                                }
                                // These run even when the element was already on the canvas, so
                                // its drawn position always matches PT afterwards.
                                Canvas.SetLeft(el, el.PT.X);
                                Canvas.SetTop(el, el.PT.Y);
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Restores a recorded position. Commands with a null OldValue, or with a ParentObj that is
        /// not a Canvas, change nothing.
        /// </summary>
        private void doCmdPostion(OperateCmd cmd)
        {
            var el = cmd.OperateObj as DragBaseElement;
            // For POSITION commands OldValue must hold a boxed Point; the cast below throws for
            // any other type.
            if (el != null && cmd.OldValue != null)
            {
                // OldValue holds a boxed Point for position commands. The element is moved back to
                // that point through PT and also through the Canvas attached properties.
                Point oldpt = (Point)cmd.OldValue;
                if (cmd.ParentObj is Canvas)
                {
                    // PT and the attached properties are both set here, so the element lands at
                    // the old point even if no PTChanged handling follows.
                    el.PT = oldpt;
                    Canvas.SetLeft(el, oldpt.X);
                    Canvas.SetTop(el, oldpt.Y);
                }
            }
        }
        /// <summary>
        /// Swaps the element's data for the stored clone, and the element's bindings then show the
        /// earlier values. The edited object held in NewValue is not touched.
        /// </summary>
        private void doCmdProperty(OperateCmd cmd)
        {
            var el = cmd.OperateObj as DragBaseElement;
            if (el != null)
            {
                // Undoing a property edit swaps in the clone taken before the dialog opened. The
                // dialog edits the live data object itself, so the clone is the only copy of the
                // earlier state.
                el.DataContext = cmd.OldValue;
            }
        }
        /// <summary>
        /// 复制命令
        /// </summary>
        public void executeCopy()
        {
            // Stores references to the selected elements themselves, not copies. Paste clones
            // their data only when it runs, so an edit made between copy and paste shows up in the
            // pasted element. With nothing selected the buffer keeps what it held before.
            if (selectedElements.Count > 0)
            {
                // The buffer is replaced as a whole, so copying always drops what was copied
                // before.
                CommonData._listCopyedEl.Clear();
                foreach (var chan in selectedElements)
                {
                    CommonData._listCopyedEl.Add(chan);
                }
            }
        }
        /// <summary>
        /// 粘贴命令
        /// </summary>
        public void executePaste()
        {
            // Creates a new element for each buffered element, with cloned data, offset by 20 on
            // each axis from its source. All pasted elements become the new selection and together
            // form one undo entry. A single undo therefore removes the whole paste.
            var listcmd = new List<OperateCmd>();
            // CommonData._listCopyedEl is shared, static-style state, so elements copied on one
            // panel can be pasted by another panel that uses the same CommonData.
            if (CommonData._listCopyedEl.Count > 0)
            {
                // The current selection is replaced by the newly pasted elements, so they can be
                // moved as a group right away.
                foreach (var item in selectedElements)
                {
                    item.IsSelected = false;
                }
                // Each old selection flag is cleared before the collection is emptied, so no
                // element stays marked once it has left the selection.
                selectedElements.Clear();
                foreach (var chan in CommonData._listCopyedEl)
                {
                    // NewValue records what was done and OldValue the state that undo restores.
                    // For a paste that state is REMOVE, so undo takes the element away again.
                    var cmd = new OperateCmd() { ParentObj = canvas, OperateType = Enum_OperateType.NEW_REMOVE, NewValue = Enum_NewRemoveType.NEW, OldValue = Enum_NewRemoveType.REMOVE };
                    switch (chan.ElementType)
                    {
                        case Enum_ElementType.CHAN:
                            {
                                // Channels are built here rather than through AddElement, because
                                // they need a fresh index among channels of the same InputType.
                                us_channel newChan = new us_channel();
                                var cloned = (UserChan)(chan.DataContext as UserChan).Clone();
                                newChan.DataContext = cloned;
                                // A pasted channel takes the next free index among channels of the
                                // same InputType. For example, if the highest existing index is 5,
                                // the new one gets 6. When the highest index is 31 or more, the
                                // clone keeps the index it was copied with.
                                if (_listEl.Count > 0)
                                {
                                    // Only us_channel controls count, and they are filtered by the
                                    // clone's InputType, so each input type is numbered on its
                                    // own.
                                    var list = _listEl.Where(u => u.ElementType == Enum_ElementType.CHAN && u is us_channel && ((UserChan)u.DataContext).InputType == cloned.InputType).ToList();
                                    // Besides the cases above, there is a case where other
                                    // elements exist but none is a channel of this InputType. Then
                                    // tmpmax stays 0 and the clone gets index 1. When the canvas
                                    // is empty the whole block is skipped and the clone keeps the
                                    // index it was copied with.
                                    int tmpmax = 0;
                                    if (list.Count > 0)
                                    {
                                        tmpmax = list.Max(u => (u.DataContext as UserChan).ChanIndex);
                                    }
                                    if (tmpmax < 31)
                                    {
                                        cloned.ChanIndex = tmpmax + 1;
                                    }
                                }
                             
                                // The clone's minimum size is set to 80 by 110, the same as
                                // AddElement uses for channels, whatever the source had.
                                cloned.MinWidth= 80;
                                cloned.MinHeight= 110;
                                // The same handler set that canvas_Drop and AddElement attach to
                                // channels, so a pasted channel answers clicks, drags, menu
                                // commands and double-clicks like a dropped one.
                                newChan.MouseDown += chan_MouseDown;
                                newChan.MouseUp += chan_MouseUp;
                                newChan.PropertyClicked += newChan_PropertyClicked;
                                newChan.Copyed += Copyed;
                                newChan.Deleted += Deleted;
                                newChan.SendtoBack += ResendtoBack;
                                newChan.BringForward += BringForward;
                                newChan.SendtoBottom += SendtoBottom;
                                newChan.BringTop += BringTop;
                                newChan.MouseDoubleClick += newChan_MouseDoubleClick;
                                newChan.PTChanged += new RoutedEventHandler(el_PTChanged);
                                newChan.ElementType = Enum_ElementType.CHAN;
                                // The control is put on the canvas before PT is assigned, so
                                // el_PTChanged already has a canvas child to position.
                                canvas.Children.Add(newChan);
                                // Pasted elements are offset by 20 on each axis from their source,
                                // so they do not sit exactly on top of it.
                                newChan.PT = new Point(chan.PT.X + 20, chan.PT.Y + 20);
                                // The pasted element joins _listEl here, so a second pasted
                                // channel of the same InputType in this same paste counts this one
                                // when it picks its index.
                                _listEl.Add(newChan);
                                // The flag and the collection are updated together, and each Add
                                // raises CollectionChanged. Once a second element is added,
                                // alignment turns on and resizing turns off for the group.
                                newChan.IsSelected = true;
                                selectedElements.Add(newChan);
                                cmd.OperateObj = newChan;
                            }
                            break;
                        case Enum_ElementType.PRESET:
                            {
                                // Preset data is cloned here. AddElement attaches preset data
                                // without a clone, so a paste never shares a data object with its
                                // source.
                                us_preset newEl = new us_preset();
                                newEl.DataContext = (chan.DataContext as UserPreset).Clone();
                                newEl.MouseDown += chan_MouseDown;
                                newEl.MouseUp += chan_MouseUp;
                                newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked);
                                newEl.Copyed += Copyed;
                                newEl.Deleted += Deleted;
                                newEl.SendtoBack += ResendtoBack;
                                newEl.BringForward += BringForward;
                                newEl.SendtoBottom += SendtoBottom;
                                newEl.BringTop += BringTop;
                                newEl.MouseDoubleClick += newEl_MouseDoubleClick1;
                                newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                                newEl.ElementType = Enum_ElementType.PRESET;
                                canvas.Children.Add(newEl);
                                newEl.PT = new Point(chan.PT.X + 20, chan.PT.Y + 20);
                                _listEl.Add(newEl);
                                newEl.IsSelected = true;
                                selectedElements.Add(newEl);
                                cmd.OperateObj = newEl;
                            }
                            break;
                        case Enum_ElementType.LABEL:
                            {
                                // Labels, images, buttons and check buttons follow the same
                                // pattern as presets: clone the data, wire the handlers, offset by
                                // 20, add to _listEl and select.
                                us_editLabel newEl = new us_editLabel();
                                newEl.DataContext = (chan.DataContext as UserLabel).Clone();
                                newEl.ElementType = Enum_ElementType.LABEL;
                                canvas.Children.Add(newEl);
                                newEl.MouseDown += chan_MouseDown;
                                newEl.MouseUp += chan_MouseUp;
                                newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked1);
                                newEl.Copyed += Copyed;
                                newEl.Deleted += Deleted;
                                newEl.SendtoBack += ResendtoBack;
                                newEl.BringForward += BringForward;
                                newEl.SendtoBottom += SendtoBottom;
                                newEl.BringTop += BringTop;
                                newEl.MouseDoubleClick += newEl_MouseDoubleClick;
                                newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                                newEl.PT = new Point(chan.PT.X + 20, chan.PT.Y + 20);
                                _listEl.Add(newEl);
                                newEl.IsSelected = true;
                                selectedElements.Add(newEl);
                                cmd.OperateObj = newEl;
                            }
                            break;
                        case Enum_ElementType.IMAGE:
                            {
                                us_image newEl = new us_image();
                                newEl.DataContext = (chan.DataContext as UserImage).Clone();
                                newEl.ElementType = Enum_ElementType.IMAGE;
                                canvas.Children.Add(newEl);
                                newEl.MouseDown += chan_MouseDown;
                                newEl.MouseUp += chan_MouseUp;
                                newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked2);
                                newEl.Copyed += Copyed;
                                newEl.Deleted += Deleted;
                                newEl.SendtoBack += ResendtoBack;
                                newEl.BringForward += BringForward;
                                newEl.SendtoBottom += SendtoBottom;
                                newEl.BringTop += BringTop;
                                newEl.MouseDoubleClick += newEl_MouseDoubleClick2;
                                newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                                newEl.PT = new Point(chan.PT.X + 20, chan.PT.Y + 20);
                                _listEl.Add(newEl);
                                newEl.IsSelected = true;
                                selectedElements.Add(newEl);
                                cmd.OperateObj = newEl;
                            }
                            break;
                        case Enum_ElementType.BUTTON:
                            {
                                us_button newEl = new us_button();
                                newEl.DataContext = (chan.DataContext as UserButton).Clone();
                                newEl.ElementType = Enum_ElementType.BUTTON;
                                canvas.Children.Add(newEl);
                                newEl.MouseDown += chan_MouseDown;
                                newEl.MouseUp += chan_MouseUp;
                                newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked3);
                                newEl.Copyed += Copyed;
                                newEl.Deleted += Deleted;
                                newEl.SendtoBack += ResendtoBack;
                                newEl.BringForward += BringForward;
                                newEl.SendtoBottom += SendtoBottom;
                                newEl.BringTop += BringTop;
                                newEl.MouseDoubleClick += newEl_MouseDoubleClick3;
                                newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                                newEl.PT = new Point(chan.PT.X + 20, chan.PT.Y + 20);
                                _listEl.Add(newEl);
                                newEl.IsSelected = true;
                                selectedElements.Add(newEl);
                                cmd.OperateObj = newEl;
                            }
                            break;
                        case Enum_ElementType.CHECKBUTTON:
                            {
                                us_checkButton newEl = new us_checkButton();
                                var cloned = (chan.DataContext as UserCheckButton).Clone();
                                newEl.DataContext = cloned;
                                newEl.ElementType = Enum_ElementType.CHECKBUTTON;
                                canvas.Children.Add(newEl);
                                newEl.MouseDown += chan_MouseDown;
                                newEl.MouseUp += chan_MouseUp;
                                newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked4);
                                newEl.Copyed += Copyed;
                                newEl.Deleted += Deleted;
                                newEl.SendtoBack += ResendtoBack;
                                newEl.BringForward += BringForward;
                                newEl.SendtoBottom += SendtoBottom;
                                newEl.BringTop += BringTop;
                                newEl.MouseDoubleClick += newEl_MouseDoubleClick4;
                                newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                                newEl.PT = new Point(chan.PT.X + 20, chan.PT.Y + 20);
                                _listEl.Add(newEl);
                                newEl.IsSelected = true;
                                selectedElements.Add(newEl);
                                cmd.OperateObj = newEl;
                            }
                            break;
                        case Enum_ElementType.ROUTE:
                            {
                                // Route elements reuse the us_button control. They differ from
                                // plain buttons only in ElementType, UserRoute data and the route
                                // property handlers.
                                us_button newEl = new us_button();
                                newEl.DataContext = (chan.DataContext as UserRoute).Clone();
                                newEl.ElementType = Enum_ElementType.ROUTE;
                                canvas.Children.Add(newEl);
                                newEl.MouseDown += chan_MouseDown;
                                newEl.MouseUp += chan_MouseUp;
                                newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked5);
                                newEl.Copyed += Copyed;
                                newEl.Deleted += Deleted;
                                newEl.SendtoBack += ResendtoBack;
                                newEl.BringForward += BringForward;
                                newEl.SendtoBottom += SendtoBottom;
                                newEl.BringTop += BringTop;
                                newEl.MouseDoubleClick += newEl_MouseDoubleClick5;
                                newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                                newEl.PT = new Point(chan.PT.X + 20, chan.PT.Y + 20);
                                _listEl.Add(newEl);
                                newEl.IsSelected = true;
                                selectedElements.Add(newEl);
                                cmd.OperateObj = newEl;
                            }
                            break;
                        case Enum_ElementType.LEVEL:
                        case Enum_ElementType.SLIDER:
                        case Enum_ElementType.TEXTBOX:
                        case Enum_ElementType.BORDER:
                        case Enum_ElementType.BUTTON_MUTE:
                        case Enum_ElementType.PLAYER:
                        case Enum_ElementType.RECORDER:
                            {
                                // The data is cloned here and AddElement attaches that clone
                                // directly, so the paste still gets its own data object. No zIndex
                                // is set in this initializer.
                                AddElement(new ElementInfo() { elementType = chan.ElementType, elementData = (chan.DataContext as UserBase).Clone(), pt = new Point(chan.PT.X + 20, chan.PT.Y + 20) });
                                // AddElement appends to _listEl as its last step, so Last() is the
                                // element that call just created.
                                var newEl = _listEl.Last();
                                newEl.IsSelected = true;
                                selectedElements.Add(newEl);
                                cmd.OperateObj = newEl;
                            }
                            break;
                    }
                    // Commands are collected for the whole buffer and recorded together after the
                    // loop.
                    listcmd.Add(cmd);
                }
            }
            // Even an empty paste reaches recordCmd, which clears the redo stack before it finds
            // nothing to push.
            recordCmd(listcmd, false);
        }
        /// <summary>
        /// Deletes every selected element and records the deletion as one undo entry, so undo
        /// brings the whole group back at once.
        /// </summary>
        public void executeDelete()
        {
            var listcmd = new List<OperateCmd>();
            // Each selected element is removed from the copy buffer, the element list and the
            // canvas. Its undo command stores NEW as the state to restore.
            foreach (var item in selectedElements)
            {
                // Taking the element out of the copy buffer means that an element deleted after it
                // was copied no longer pastes.
                CommonData._listCopyedEl.Remove(item);
                _listEl.Remove(item);
                canvas.Children.Remove(item);
                // This is the reverse of paste and drop. The action is REMOVE, and OldValue NEW is
                // the state that undo restores.
                var cmd = new OperateCmd() { OperateObj = item, ParentObj = canvas, OperateType = Enum_OperateType.NEW_REMOVE, NewValue = Enum_NewRemoveType.REMOVE, OldValue = Enum_NewRemoveType.NEW };
                listcmd.Add(cmd);
            }
            // The list is recorded before the selection is cleared. An empty selection still
            // passes an empty list, which clears the redo stack but pushes nothing.
            recordCmd(listcmd, false);
            // The selection is cleared only after the loop. Clearing it earlier would leave
            // nothing to remove.
            selectedElements.Clear();
        }
        /// <summary>
        /// Selects every element in _listEl, marking each one. Each Add raises CollectionChanged,
        /// so alignment turns on once the second element is added. An empty canvas leaves the
        /// selection empty.
        /// </summary>
        public void executeSelectAll()
        {
            // Clear only empties the collection, but the loop below marks every element in
            // _listEl, so elements that were already selected stay marked.
            selectedElements.Clear();
            foreach (var item in _listEl)
            {
                selectedElements.Add(item);
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// 在画布外（设计窗口的滚动区）按下鼠标：取消所有选中，并通知设计窗口
        /// </summary>
        public void ParentMouseDown(Point pt)
        {
            // ResetEditProperty must run before Clear, because it walks selectedElements to unmark
            // each element.
            ResetEditProperty();
            selectedElements.Clear();
            // Tells the rest of the application that a press happened outside the elements, after
            // the selection is already empty.
            CommonMsgManager.NotifyCanvasMouseDown();
        }

        /// <summary>
        /// 离开本页时隐藏选中标记，回到本页时（Reselectted）重新显示
        /// </summary>
        public void ResetEditProperty()
        {
            // Only the visual flags change. selectedElements keeps its members, so Reselectted can
            // show the same selection again later.
            foreach (var chan in selectedElements)
            {
                chan.IsSelected = false;
            }
        }

        /// <summary>
        /// Marks each member of the kept selection again. Nothing is recomputed, because the
        /// collection did not change while the flags were off.
        /// </summary>
        public void Reselectted()
        {
            foreach (var chan in selectedElements)
            {
                chan.IsSelected = true;
            }
        }

        /// <summary>
        /// 快速替换：本页（含分组内）地址为searchIP的元素改为replaceIP
        /// </summary>
        public void ReplaceIP(System.Net.IPAddress searchIP, System.Net.IPAddress replaceIP)
        {
            // Grouped elements are reached through each us_group's own _listEl, one level deep. A
            // group's own DataContext is checked too when it is a UserBase. Any element whose
            // DataContext is not a UserBase is skipped.
            foreach (UserBase data in _listEl.Concat(_listEl.OfType<us_group>().SelectMany(g => g._listEl)).Select(el => el.DataContext).OfType<UserBase>())
            {
                // IPAddress.Equals compares addresses, so a separate instance holding the same
                // address matches. An element whose IPAddr is null never matches.
                if (searchIP.Equals(data.IPAddr))
                {
                    data.IPAddr = replaceIP;
                }
            }
        }

        /// <summary>
        /// A left press on the bare canvas clears the selection and starts a rubber-band selection.
        /// Presses on elements are left to chan_MouseDown, and other buttons do nothing here.
        /// </summary>
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Only a press on the bare canvas clears the selection and starts a selection
                // band. A press on an element reaches OriginalSource as that element and is
                // handled by chan_MouseDown.
                if (e.OriginalSource is Canvas)//点击了画布
                {
                    // Clearing isMouseDown stops any drag armed by an earlier element press, so
                    // moving over elements while drawing the band does not move them.
                    if (isMouseDown)
                    {
                        isMouseDown = false;
                    }
                    foreach (var chan in selectedElements)//点击空白间取消所有选中
                    {
                        chan.IsSelected = false;
                    }
                    selectedElements.Clear();
                    // A new band control is made for each press. It is placed at the press point,
                    // and its _startPoint and _endPoint are read relative to that position when
                    // drawing ends.
                    dus_multiSelect multiSelct = new dus_multiSelect();
                    Canvas.SetLeft(multiSelct, e.GetPosition(canvas).X);
                    Canvas.SetTop(multiSelct, e.GetPosition(canvas).Y);
                    // The handler is attached before IsStartDrawing is set and the band is added,
                    // so the end of drawing always reaches multiSelct_EndingDrawing.
                    multiSelct.EndingDrawing += multiSelct_EndingDrawing;
                    multiSelct.IsStartDrawing = true;
                    canvas.Children.Add(multiSelct);
                }
            }
        }
        /// <summary>
        /// 框选元素
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void multiSelct_EndingDrawing(object sender, EventArgs e)
        {
            // Selects every element whose bounds fit wholly inside the drawn band, then removes
            // the band from the canvas.
            var item = sender as dus_multiSelect;
            if (item != null)
            {
                // A negative end point means the band was dragged up or to the left, so the
                // rectangle's origin is moved to the end point. Example: Left=100 with start 0 and
                // end -40 gives a left edge of 60 and a width of 40.
                double left = item._endPoint.X < 0 ? (Canvas.GetLeft(item) + item._endPoint.X) : (Canvas.GetLeft(item) + item._startPoint.X);
                double top = item._endPoint.Y < 0 ? (Canvas.GetTop(item) + item._endPoint.Y) : (Canvas.GetTop(item) + item._startPoint.Y);
                // Width and height are always positive. Example on the vertical axis: Top=50 with
                // start 0 and end 30 gives a top of 50 and a height of 30.
                Rect rect = new Rect(left, top, Math.Abs(item._endPoint.X - item._startPoint.X), Math.Abs(item._endPoint.Y - item._startPoint.Y));

                foreach (var chan in _listEl)
                {
                    // Each element's bounds come from its Canvas attached properties plus
                    // ActualWidth and ActualHeight, the same values that the dashed border uses.
                    Rect rect2 = new Rect(Canvas.GetLeft(chan), Canvas.GetTop(chan), (chan).ActualWidth, (chan).ActualHeight);
                    // Only elements that lie wholly inside the band are selected. Elements that
                    // only overlap it are left out.
                    if (rect.Contains(rect2))
                    {
                        // Elements are added without a membership check. This needs no check,
                        // because the press that created the band already emptied the selection.
                        selectedElements.Add(chan);
                        chan.IsSelected = true;
                    }
                }
            }
            // The temporary band element is always taken off the canvas once drawing ends.
            canvas.Children.Remove(item);
        }

        /// <summary>
        /// Ends a drag on left release. It records the drag's commands as one undo entry and resets
        /// the drag state. Other buttons are ignored.
        /// </summary>
        private void chan_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A right release leaves isMouseDown and isMove as they are, so only the left button
            // ends a drag.
            if (e.ChangedButton == MouseButton.Left)
            {
                isMouseDown = false;
                // A drag's command list is recorded only on left-button release and only if
                // movement happened. The list is then replaced so the next drag starts fresh.
                if (cmdList.Count > 0)
                {
                    // The list is recorded only when it holds commands. A press and release
                    // without movement records nothing.
                    recordCmd(cmdList, false);
                    cmdList = new List<OperateCmd>();
                }
                isMove = false;
            }
        }

        /// <summary>
        /// Reads keys in the tunnelling preview phase. e.Handled is not set, so child controls
        /// still receive the same keys.
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl shortcuts are C copy, V paste, A select all, Z undo and Y redo. Other Ctrl
            // combinations do nothing here.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                switch (e.Key)
                {
                    case Key.C:
                        executeCopy();
                        break;
                    case Key.V:
                        executePaste();
                        break;
                    case Key.A:
                        executeSelectAll();
                        break;
                    case Key.Z:
                        executeUndo();
                        break;
                    case Key.Y:
                        executeRedo();
                        break;
                }
                // With Ctrl held, the shortcut keys are handled and arrow keys never move
                // elements.
                return;
            }
            // Without Ctrl, arrow keys move the selection through moveElements and Delete removes
            // it. Every other key is ignored.
            switch (e.Key)
            {
                // Arrow keys nudge the selection by deltaPos, which is 1 unit per key press.
                case Key.Left:
                    moveElements(deltaPos * -1, 0);
                    break;
                case Key.Up:
                    moveElements(0, deltaPos * -1);
                    break;
                case Key.Right:
                    moveElements(deltaPos, 0);
                    break;
                case Key.Down:
                    moveElements(0, deltaPos);
                    break;
                // Delete removes the selection as one undo entry, the same as the element context
                // menu's delete.
                case Key.Delete:
                    executeDelete();
                    break;
            }
        }
        /// <summary>
        /// Computes new positions for the selected elements and writes them through PT. It collects
        /// one command per moved element, holding its old and new points, and records all of them
        /// as one entry. Min, Max and First throw on an empty selection, but the buttons that call
        /// this are enabled only while two or more elements are selected.
        /// </summary>
        public void alignElements(AlignType type, object c)
        {
            var cmdList = new List<OperateCmd>();
            switch (type)
            {
                case AlignType.LEFT:
                    {
                        // Example: X values 30, 10 and 50 give a minimum of 10, and all three move
                        // to X=10 with their Y unchanged.
                        double min = selectedElements.Min(el => el.PT.X);
                        foreach (var el in selectedElements)
                        {
                            var cmd = new OperateCmd() { OldValue = el.PT, ParentObj = canvas, OperateObj = el };
                            el.PT = new Point(min, el.PT.Y);//更新

                            cmd.NewValue = el.PT;
                            cmdList.Add(cmd);
                        }
                    }
                    break;
                case AlignType.TOP:
                    {
                        // Same as left alignment on the Y axis. Example: Y values 40 and 25 both
                        // become 25.
                        double min = selectedElements.Min(el => el.PT.Y);
                        foreach (var el in selectedElements)
                        {
                            var cmd = new OperateCmd() { OldValue = el.PT, ParentObj = canvas, OperateObj = el };
                            el.PT = new Point(el.PT.X, min);//更新
                            cmd.NewValue = el.PT;
                            cmdList.Add(cmd);
                        }
                    }
                    break;
                case AlignType.RIGHT:
                    {
                        // The maximum right edge is the target, and each element's X becomes that
                        // edge minus its own width. Example: an element at X=0 that is 40 wide and
                        // one at X=100 that is 20 wide give a maximum of 120, so their X values
                        // become 80 and 100.
                        double max = selectedElements.Max(el => el.PT.X + el.ActualWidth);
                        foreach (var el in selectedElements)
                        {
                            var cmd = new OperateCmd() { OldValue = el.PT, ParentObj = canvas, OperateObj = el };
                            el.PT = new Point(max - el.ActualWidth, el.PT.Y);
                            cmd.NewValue = el.PT;
                            cmdList.Add(cmd);


                        }
                    }
                    break;
                case AlignType.BOTTOM:
                    {
                        // Bottom edges line up the same way. Example: Y=0 with height 30 and Y=50
                        // with height 10 give 60, so the Y values become 30 and 50.
                        double max = selectedElements.Max(el => el.PT.Y + el.ActualHeight);
                        foreach (var el in selectedElements)
                        {
                            var cmd = new OperateCmd() { OldValue = el.PT, ParentObj = canvas, OperateObj = el };
                            el.PT = new Point(el.PT.X, max - el.ActualHeight);
                            cmd.NewValue = el.PT;
                            cmdList.Add(cmd);

                        }
                    }
                    break;
                case AlignType.HAVERAGE:
                    {
                        // The first element in selection order with the smallest X is chosen. When
                        // every element shares one X, minel and maxel are the same element.
                        var minel = selectedElements.First(el => el.PT.X == selectedElements.Min(a => a.PT.X));//第一个
                        var maxel = selectedElements.First(el => el.PT.X == selectedElements.Max(a => a.PT.X));//最后一个
                        // Averaging works from the leftmost and rightmost elements. The gap is the
                        // free space between them divided by Count-1. Example: leftmost at X=0
                        // with width 20 and rightmost at X=100 gives 80 of space. Two middle
                        // elements of width 10 each leave 60, so with four elements each gap is
                        // 60/3 = 20.
                        double width = maxel.PT.X - minel.PT.X - minel.ActualWidth;//宽
                        double totalChildWidth = 0;//中间元素宽度之和
                        foreach (var el in selectedElements)
                        {
                            if ((!el.Equals(minel)) && (!el.Equals(maxel)))
                            {
                                totalChildWidth += el.ActualWidth;
                            }
                        }
                        // Count-1 is at least 1 whenever this mode is reachable, so there is no
                        // division by zero. A negative result means the middle elements are wider
                        // than the free space, and they then overlap.
                        double deltaWidth = (width - totalChildWidth) / (selectedElements.Count - 1);
                        // Each middle element is placed from the right edge of the one placed
                        // before it, starting from minel, so the gaps depend on the order of
                        // selection, not on the current X order.
                        var lastel = minel;
                        // Middle elements are placed one after another in selection order, each
                        // starting one gap after the right edge of the element placed before it.
                        // The leftmost and rightmost elements stay where they are.
                        foreach (var el in selectedElements)
                        {
                            if ((!el.Equals(minel)) && (!el.Equals(maxel)))
                            {
                                var cmd = new OperateCmd() { OldValue = el.PT, ParentObj = canvas, OperateObj = el };
                                double left = lastel.PT.X + lastel.ActualWidth + deltaWidth;
                                el.PT = new Point(left, el.PT.Y);
                                lastel = el;
                                cmd.NewValue = el.PT;
                                cmdList.Add(cmd);
                            }
                        }
                    }
                    break;
                case AlignType.VAVERAGE:
                    {
                        // Chosen the same way as in the horizontal case: the first element in
                        // selection order with the smallest, and with the largest, Y.
                        var minel = selectedElements.First(el => el.PT.Y == selectedElements.Min(a => a.PT.Y));//第一个
                        var maxel = selectedElements.First(el => el.PT.Y == selectedElements.Max(a => a.PT.Y));//最后一个
                        // This is the vertical counterpart of horizontal averaging. Example: top
                        // element at Y=0 with height 20 and bottom element at Y=100 leave 80. With
                        // middle heights summing to 20 and four elements, each gap is 60/3 = 20.
                        double height = maxel.PT.Y - minel.PT.Y - minel.ActualHeight;//高
                        double totalChildheight = 0;//中间元素高度之和
                        foreach (var el in selectedElements)
                        {
                            if ((!el.Equals(minel)) && (!el.Equals(maxel)))
                            {
                                totalChildheight += el.ActualHeight;
                            }
                        }
                        // As in the horizontal case, at least two selected elements keep the
                        // divisor at 1 or more.
                        double deltaHeight = (height - totalChildheight) / (selectedElements.Count - 1);
                        var lastel = minel;
                        foreach (var el in selectedElements)
                        {
                            if ((!el.Equals(minel)) && (!el.Equals(maxel)))
                            {
                                var cmd = new OperateCmd() { OldValue = el.PT, ParentObj = canvas, OperateObj = el };
                                double top = lastel.PT.Y + lastel.ActualHeight + deltaHeight;
                                el.PT = new Point(el.PT.X, top);
                                lastel = el;
                                cmd.NewValue = el.PT;
                                cmdList.Add(cmd);
                            }
                        }
                    }
                    break;
                case AlignType.HINTERVAL:
                    {
                        // c's string form is parsed with the current culture. A value that is not
                        // a number makes double.Parse throw FormatException, and a null c throws
                        // at ToString.
                        double interval = double.Parse(c.ToString()); //间隔
                        // Only the topmost-left element is anchored. Every other element is
                        // chained in selection order to the right edge of the one before it plus
                        // the interval, so X = previous X + previous width + interval.
                        var minel = selectedElements.First(el => el.PT.X == selectedElements.Min(a => a.PT.X));//第一个
                        // Example: interval 10, with the first element at X=0 and 50 wide. The
                        // next element in selection order goes to X=60, and if that one is 30
                        // wide, the one after goes to X=100.
                        var last = minel;
                        foreach (var el in selectedElements)
                        {
                            if (!el.Equals(minel))
                            {
                                var cmd = new OperateCmd() { OldValue = el.PT, ParentObj = canvas, OperateObj = el };
                                double left = last.PT.X + interval + last.ActualWidth;
                                el.PT = new Point(left, el.PT.Y);
                                last = el;
                                cmd.NewValue = el.PT;
                                cmdList.Add(cmd);
                            }
                        }
                    }
                    break;
                case AlignType.VINTERVAL:
                    {
                        // Parsed the same way as in horizontal interval mode, with the same
                        // failure on input that is not a number.
                        double interval = double.Parse(c.ToString()); //间隔
                        // This is the vertical form of the interval layout. Each element's Y is
                        // the previous element's Y plus its height plus the interval, and only the
                        // topmost element is anchored.
                        var minel = selectedElements.First(el => el.PT.Y == selectedElements.Min(a => a.PT.Y));//第一个
                        // Example: interval 5, with the top element at Y=20 and 30 high. The next
                        // element in selection order goes to Y=55.
                        var last = minel;
                        foreach (var el in selectedElements)
                        {
                            if (!el.Equals(minel))
                            {
                                var cmd = new OperateCmd() { OldValue = el.PT, ParentObj = canvas, OperateObj = el };
                                double top = last.PT.Y + interval + last.ActualHeight;
                                el.PT = new Point(el.PT.X, top);
                                last = el;
                                cmd.NewValue = el.PT;
                                cmdList.Add(cmd);
                            }
                        }
                    }
                    break;
            }
            // All alignment modes end here, so any alignment, even one that moves nothing, clears
            // the redo stack.
            recordCmd(cmdList, false);
        }

        /// <summary>
        /// Runs before the canvas menu appears. Paste needs something in the copy buffer, and clear
        /// and select-all need at least one placed element.
        /// </summary>
        private void canvas_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            menuItem_paste.IsEnabled = CommonData._listCopyedEl.Count > 0;
            menuItem_clear.IsEnabled = _listEl.Count > 0;
            menuItem_selectAll.IsEnabled = _listEl.Count > 0;
        }
        /// <summary>
        /// Asks for confirmation. On yes it empties the canvas, the element list and the selection.
        /// No command is recorded for the clear, and the copy buffer is left as it is.
        /// </summary>
        private void menuItem_clear_Click(object sender, RoutedEventArgs e)
        {
            var wnd = new DSP.Theme.Controls.Dialogs.PopupWindow();
            var result = wnd.ShowMessage("是否要清空？", EnumButtonStyle.YESORNO, EnumMessageType.QUESTION);
            if (result == EnumDialogResult.YES)
            {
                // Children.Clear removes every child of the canvas, including anything that is not
                // in _listEl, such as an unfinished selection band.
                canvas.Children.Clear();
                _listEl.Clear();
                selectedElements.Clear();
            }
        }
        /// <summary>
        /// Accepts only drags that carry a DropData object. Any other drop returns at once and
        /// records nothing. The drop point becomes the new element's top-left corner. Each case
        /// builds the control with default data, wires its handlers and makes it the only selected
        /// element. The single command, whose undo removes the element, is recorded at the end.
        /// </summary>
        private void canvas_Drop(object sender, DragEventArgs e)
        {
            /* ------------ 自定义部件 ----------------- */
            var newel = e.Data.GetData(typeof(DropData)) as DropData;
            if (newel == null)
            {
                return;
            }
            // GetPosition is relative to the canvas, so x and y can be used directly as
            // Canvas.Left and Canvas.Top.
            double x = e.GetPosition(canvas).X;//控件左上角坐标
            double y = e.GetPosition(canvas).Y;
            var cmdlist = new List<OperateCmd>();
            // The command is filled in before the switch. Each case then sets OperateObj to the
            // element it created.
            var cmd = new OperateCmd();
            cmd.OperateType = Enum_OperateType.NEW_REMOVE;
            cmd.NewValue = Enum_NewRemoveType.NEW;
            cmd.OldValue = Enum_NewRemoveType.REMOVE;
            cmd.ParentObj = canvas;
            switch (newel.editElementType)
            {
                case Enum_ElementType.LABEL://放置标签
                    {
                        // Dropped labels, channels, presets, images, buttons, check buttons and
                        // routes are wired here directly. The remaining kinds go through
                        // AddElement.
                        var newitem = new us_editLabel();
                        newitem.ElementType = Enum_ElementType.LABEL;
                        newitem.MouseDown += chan_MouseDown;
                        newitem.MouseUp += chan_MouseUp;
                        newitem.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked1);
                        newitem.Copyed += Copyed;
                        newitem.Deleted += Deleted;
                        newitem.SendtoBack += ResendtoBack;
                        newitem.BringForward += BringForward;
                        newitem.SendtoBottom += SendtoBottom;
                        newitem.BringTop += BringTop;
                        newitem.MouseDoubleClick += newEl_MouseDoubleClick;
                        newitem.PTChanged += new RoutedEventHandler(el_PTChanged);
                        // The control is on the canvas before its DataContext and position are
                        // assigned below.
                        canvas.Children.Add(newitem);
                        var lbData = new UserLabel();
                        // A dropped label gets a fixed default title, white text and a size of 80
                        // by 24.
                        lbData.Title = "标签";
                        lbData.Foreground = new SolidColorBrush(Colors.White);
                        lbData.MWidth = 80;
                        lbData.MHeight = 24;
                        newitem.DataContext = lbData;
                        _listEl.Add(newitem);
                        Canvas.SetLeft(newitem, x);//放置标签
                        Canvas.SetTop(newitem, y);
                        newitem.PT = new Point(x, y);
                        // A dropped element becomes the only selected element. Its drop is
                        // recorded as one undoable command whose undo removes it.
                        addUIElement(newitem);
                        cmd.OperateObj = newitem;
                    }
                    break;
                case Enum_ElementType.CHAN://通道
                    {
                        var newitem = new us_channel();
                        newitem.ElementType = Enum_ElementType.CHAN;
                        newitem.MouseDown += chan_MouseDown;
                        newitem.MouseUp += chan_MouseUp;
                        newitem.PropertyClicked += new RoutedEventHandler(newChan_PropertyClicked);
                        newitem.Copyed += Copyed;
                        newitem.Deleted += Deleted;
                        newitem.SendtoBack += ResendtoBack;
                        newitem.BringForward += BringForward;
                        newitem.SendtoBottom += SendtoBottom;
                        newitem.BringTop += BringTop;
                        newitem.MouseDoubleClick += newChan_MouseDoubleClick;
                        newitem.PTChanged += new RoutedEventHandler(el_PTChanged);
                        canvas.Children.Add(newitem);
                        var chanData = new UserChan();
                        // A dropped channel is 80 by 260 with a minimum height of 220. AddElement
                        // and paste instead set a minimum height of 110.
                        chanData.MHeight = 260;
                        chanData.MWidth = 80;
                        chanData.MinWidth = 80;
                        chanData.MinHeight = 220;
                        chanData.InputType = EnumInputType.INPUT;
                        // A dropped channel starts as an input with index 0 and a minimum size of
                        // 80 by 220.
                        chanData.ChanIndex = 0;
                        newitem.DataContext = chanData;
                        Canvas.SetLeft(newitem, x);
                        Canvas.SetTop(newitem, y);
                        _listEl.Add(newitem);
                        newitem.PT = new Point(x, y);
                        addUIElement(newitem);
                        cmd.OperateObj = newitem;
                    }
                    break;
                case Enum_ElementType.PRESET://预案
                    {
                        var newitem = new us_preset();
                        newitem.ElementType = Enum_ElementType.PRESET;
                        newitem.MouseDown += chan_MouseDown;
                        newitem.MouseUp += chan_MouseUp;
                        newitem.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked);
                        newitem.Copyed += Copyed;
                        newitem.Deleted += Deleted;
                        newitem.SendtoBack += ResendtoBack;
                        newitem.BringForward += BringForward;
                        newitem.SendtoBottom += SendtoBottom;
                        newitem.BringTop += BringTop;
                        newitem.MouseDoubleClick += newEl_MouseDoubleClick1;
                        newitem.PTChanged += new RoutedEventHandler(el_PTChanged);
                        canvas.Children.Add(newitem);
                        var preData = new UserPreset();
                        // A dropped preset starts at 100 by 30 and has no title set here.
                        preData.MWidth = 100;
                        preData.MHeight = 30;
                        newitem.DataContext = preData;
                        Canvas.SetLeft(newitem, x);
                        Canvas.SetTop(newitem, y);
                        _listEl.Add(newitem);
                        newitem.PT = new Point(x, y);
                        addUIElement(newitem);
                        cmd.OperateObj = newitem;
                    }
                    break;
                case Enum_ElementType.IMAGE://图片
                    {
                        var newRect = new us_image();
                        newRect.ElementType = Enum_ElementType.IMAGE;
                        newRect.MouseDown += chan_MouseDown;
                        newRect.MouseUp += chan_MouseUp;
                        newRect.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked2);
                        newRect.Deleted += Deleted;
                        newRect.Copyed += Copyed;
                        newRect.SendtoBack += ResendtoBack;
                        newRect.BringForward += BringForward;
                        newRect.SendtoBottom += SendtoBottom;
                        newRect.BringTop += BringTop;
                        newRect.MouseDoubleClick += newEl_MouseDoubleClick2;
                        newRect.PTChanged += new RoutedEventHandler(el_PTChanged);
                        canvas.Children.Add(newRect);
                        var rectdata = new UserImage();
                        rectdata.MWidth = 30;
                        rectdata.MHeight = 30;
                        // A dropped image starts at 30 by 30 with IsScale turned on.
                        rectdata.IsScale = true;
                        newRect.DataContext = rectdata;
                        Canvas.SetLeft(newRect, x);
                        Canvas.SetTop(newRect, y);
                        _listEl.Add(newRect);
                        newRect.PT = new Point(x, y);
                        addUIElement(newRect);
                        cmd.OperateObj = newRect;
                    }
                    break;
                case Enum_ElementType.BUTTON://按钮
                    {
                        var newbutton = new us_button();
                        newbutton.ElementType = Enum_ElementType.BUTTON;
                        newbutton.MouseDown += chan_MouseDown;
                        newbutton.MouseUp += chan_MouseUp;
                        newbutton.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked3);
                        newbutton.Copyed += Copyed;
                        newbutton.Deleted += Deleted;
                        newbutton.SendtoBack += ResendtoBack;
                        newbutton.BringForward += BringForward;
                        newbutton.SendtoBottom += SendtoBottom;
                        newbutton.BringTop += BringTop;
                        newbutton.MouseDoubleClick += newEl_MouseDoubleClick3;
                        newbutton.PTChanged += new RoutedEventHandler(el_PTChanged);
                        canvas.Children.Add(newbutton);
                        var buttonData = new UserButton();
                        buttonData.Title = "按钮";
                        buttonData.Foreground = new SolidColorBrush(Colors.White);
                        newbutton.DataContext = buttonData;
                        // Size is assigned after the data is attached, so the control receives the
                        // size through its data object.
                        buttonData.MWidth = 90;
                        buttonData.MHeight = 26;
                        Canvas.SetLeft(newbutton, x);
                        Canvas.SetTop(newbutton, y);
                        _listEl.Add(newbutton);
                        newbutton.PT = new Point(x, y);
                        addUIElement(newbutton);
                        cmd.OperateObj = newbutton;
                    }
                    break;
                case Enum_ElementType.CHECKBUTTON://选择按钮
                    {
                        var newEl = new us_checkButton();
                        newEl.ElementType = Enum_ElementType.CHECKBUTTON;
                        newEl.MouseDown += chan_MouseDown;
                        newEl.MouseUp += chan_MouseUp;
                        newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked4);
                        newEl.Copyed += Copyed;
                        newEl.Deleted += Deleted;
                        newEl.SendtoBack += ResendtoBack;
                        newEl.BringForward += BringForward;
                        newEl.SendtoBottom += SendtoBottom;
                        newEl.BringTop += BringTop;
                        newEl.MouseDoubleClick += newEl_MouseDoubleClick4;
                        newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                        canvas.Children.Add(newEl);
                        var checkButtondata = new UserCheckButton();
                        checkButtondata.Title = "选按钮";
                        checkButtondata.Foreground = new SolidColorBrush(Colors.White);
                        newEl.DataContext = checkButtondata;
                        // A dropped check button gets the same 90 by 26 size and white text as a
                        // plain button, with its own default title.
                        checkButtondata.MWidth = 90;
                        checkButtondata.MHeight = 26;
                        Canvas.SetLeft(newEl, x);
                        Canvas.SetTop(newEl, y);
                        _listEl.Add(newEl);
                        newEl.PT = new Point(x, y);
                        addUIElement(newEl);
                        cmd.OperateObj = newEl;
                    }
                    break;
                case Enum_ElementType.ROUTE://路由
                    {
                        // Route elements reuse us_button, as in paste and AddElement, and are told
                        // apart by ElementType and their UserRoute data.
                        var newEl = new us_button();
                        newEl.ElementType = Enum_ElementType.ROUTE;
                        newEl.MouseDown += chan_MouseDown;
                        newEl.MouseUp += chan_MouseUp;
                        newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked5);
                        newEl.Copyed += Copyed;
                        newEl.Deleted += Deleted;
                        newEl.SendtoBack += ResendtoBack;
                        newEl.BringForward += BringForward;
                        newEl.SendtoBottom += SendtoBottom;
                        newEl.BringTop += BringTop;
                        newEl.MouseDoubleClick += newEl_MouseDoubleClick5;
                        newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                        canvas.Children.Add(newEl);
                        // The route's input and output counts come from the parameter
                        // configuration stored for the current device's DemoIP. A device missing
                        // from DicDSPParamConfig makes the dictionary indexer throw
                        // KeyNotFoundException.
                        var inputBoxData = new UserRoute(DSPParamConfigCollection.DicDSPParamConfig[DevManager.CurrentDemo.DemoIP].TOTALINPUTNUM_MIXER, DSPParamConfigCollection.DicDSPParamConfig[DevManager.CurrentDemo.DemoIP].TOTALOUTPUTNUM_MIXER);
                        inputBoxData.Title = "路由";
                        inputBoxData.Foreground = new SolidColorBrush(Colors.White);
                        newEl.DataContext = inputBoxData;
                        Canvas.SetLeft(newEl, x);
                        Canvas.SetTop(newEl, y);
                        _listEl.Add(newEl);
                        newEl.PT = new Point(x, y);
                        addUIElement(newEl);
                        cmd.OperateObj = newEl;
                    }
                    break;
                case Enum_ElementType.LEVEL://电平
                case Enum_ElementType.SLIDER://推子
                case Enum_ElementType.TEXTBOX://增益输入框
                case Enum_ElementType.BORDER://边框
                case Enum_ElementType.BUTTON_MUTE://静音按钮
                case Enum_ElementType.PLAYER://播放器
                case Enum_ElementType.RECORDER://录音
                    {
                        // These kinds have no property dialog. A new data object with a size (a
                        // border also gets a line, else it does not show) is placed through
                        // AddElement, which wires them like the kinds above.
                        UserBase elData;
                        // Picks the data class and default size for the kind that was dropped. Any
                        // kind not listed earlier in this inner switch falls to the recorder
                        // default.
                        switch (newel.editElementType)
                        {
                            case Enum_ElementType.LEVEL: elData = new UserLevel() { MWidth = 40, MHeight = 200 }; break;
                            case Enum_ElementType.SLIDER: elData = new UserSlider() { MWidth = 80, MHeight = 260 }; break;
                            case Enum_ElementType.TEXTBOX: elData = new UserTextBox() { MWidth = 80, MHeight = 24 }; break;
                            case Enum_ElementType.BORDER: elData = new UserBorder() { MWidth = 200, MHeight = 150, MBorderSize = 1, MBorderBrush = new SolidColorBrush(Colors.Gray) }; break;
                            case Enum_ElementType.BUTTON_MUTE: elData = new UserMuteButton() { MWidth = 90, MHeight = 26 }; break;
                            case Enum_ElementType.PLAYER: elData = new UserPlayer() { MWidth = 200, MHeight = 60 }; break;
                            default: elData = new UserRecorder() { MWidth = 200, MHeight = 60 }; break;
                        }
                        // The point goes in through ElementInfo, and AddElement assigns it to PT.
                        AddElement(new ElementInfo() { elementType = newel.editElementType, elementData = elData, pt = new Point(x, y) });
                        // AddElement appends to _listEl as its last step, so Last() is the element
                        // just created. It becomes the sole selection and the command's target.
                        addUIElement(_listEl.Last());
                        cmd.OperateObj = _listEl.Last();
                    }
                    break;
            }
            // Each drop yields exactly one command in its own undo entry.
            cmdlist.Add(cmd);
            recordCmd(cmdlist, false);

        }
        /// <summary>
        /// Handles PTChanged for every element kind. It moves the element on the canvas and
        /// refreshes the group border. OriginalSource must be a boxed Point, or the cast throws.
        /// </summary>
        private void el_PTChanged(object sender, RoutedEventArgs e)
        {
            var el = sender as DragBaseElement;
            if (el != null)
            {
                // The PTChanged event carries the new Point in OriginalSource. It is copied to the
                // Canvas attached properties so the layout follows PT.
                var pt = (Point)e.OriginalSource;
                // These attached properties are what the canvas lays out by, and they are also
                // read by band selection.
                Canvas.SetLeft(el, pt.X);
                Canvas.SetTop(el, pt.Y);
                //更新虚线框的位置大小（针多选框）
                UpdateResizeSize();
            }
        }

        /// <summary>
        /// 加载元素
        /// </summary>
        /// <param name="info"></param>
        public void AddElement(ElementInfo info)
        {
            // Builds the control for info.elementType, wires its handlers, places it at info.pt
            // with info.zIndex and appends it to canvas.Children and _listEl. A type with no case
            // adds nothing. Paste and drop use it for the last group of kinds, so their Last()
            // lookups rely on the append coming last in each case.
            switch (info.elementType)
            {
                case Enum_ElementType.CHAN:
                    {
                        us_channel newChan = new us_channel();
                        var chanData = info.elementData as UserChan;
                        // Channel and preset data are attached directly from info. The other types
                        // get a clone, so editing them does not change the object held by the
                        // caller.
                        newChan.DataContext = chanData;
                        // The data object is attached without a clone, so setting these minimums
                        // also changes the object held by the caller.
                        chanData.MinWidth = 80;
                        chanData.MinHeight = 110;
                        newChan.ElementType = Enum_ElementType.CHAN;
                        canvas.Children.Add(newChan);
                        newChan.MouseDown += chan_MouseDown;
                        newChan.MouseUp += chan_MouseUp;
                        newChan.PropertyClicked += new RoutedEventHandler(newChan_PropertyClicked);
                        newChan.Copyed += Copyed;
                        newChan.Deleted += Deleted;
                        newChan.SendtoBack += ResendtoBack;
                        newChan.BringForward += BringForward;
                        newChan.SendtoBottom += SendtoBottom;
                        newChan.BringTop += BringTop;
                        newChan.MouseDoubleClick += newChan_MouseDoubleClick;
                        newChan.PTChanged += new RoutedEventHandler(el_PTChanged);
                        // PTChanged is subscribed before PT is assigned, so a PTChanged raised by
                        // this assignment reaches el_PTChanged.
                        newChan.PT = new Point(info.pt.X, info.pt.Y);
                        // The stored stacking order is restored for these types.
                        Canvas.SetZIndex(newChan, info.zIndex);
                        // Appending comes last in every case, which is what the Last() lookups in
                        // paste and drop depend on.
                        _listEl.Add(newChan);
                    }
                    break;
                case Enum_ElementType.PRESET:
                    {
                        us_preset newEl = new us_preset();
                        // Preset data is attached as passed, like channel data, so the caller's
                        // object and this element share one instance.
                        newEl.DataContext = info.elementData as UserPreset;
                        newEl.ElementType = Enum_ElementType.PRESET;
                        canvas.Children.Add(newEl);
                        newEl.MouseDown += chan_MouseDown;
                        newEl.MouseUp += chan_MouseUp;
                        newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked);
                        newEl.Copyed += Copyed;
                        newEl.Deleted += Deleted;
                        newEl.SendtoBack += ResendtoBack;
                        newEl.BringForward += BringForward;
                        newEl.SendtoBottom += SendtoBottom;
                        newEl.BringTop += BringTop;
                        newEl.MouseDoubleClick += newEl_MouseDoubleClick1;
                        newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                        newEl.PT = new Point(info.pt.X, info.pt.Y);
                        Canvas.SetZIndex(newEl, info.zIndex);
                        _listEl.Add(newEl);
                    }
                    break;
                case Enum_ElementType.LABEL:
                    {
                        us_editLabel newEl = new us_editLabel();
                        // A clone is attached, so later edits through the label's property dialog
                        // do not reach info.elementData.
                        newEl.DataContext = (info.elementData as UserLabel).Clone();
                        newEl.ElementType = Enum_ElementType.LABEL;
                        canvas.Children.Add(newEl);
                        newEl.MouseDown += chan_MouseDown;
                        newEl.MouseUp += chan_MouseUp;
                        newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked1);
                        newEl.Copyed += Copyed;
                        newEl.Deleted += Deleted;
                        newEl.SendtoBack += ResendtoBack;
                        newEl.BringForward += BringForward;
                        newEl.SendtoBottom += SendtoBottom;
                        newEl.BringTop += BringTop;
                        newEl.MouseDoubleClick += newEl_MouseDoubleClick;
                        newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                        newEl.PT = new Point(info.pt.X, info.pt.Y);
                        Canvas.SetZIndex(newEl, info.zIndex);
                        _listEl.Add(newEl);
                    }
                    break;
                case Enum_ElementType.IMAGE:
                    {
                        us_image newEl = new us_image();
                        newEl.DataContext = (info.elementData as UserImage).Clone();
                        newEl.ElementType = Enum_ElementType.IMAGE;
                        canvas.Children.Add(newEl);
                        newEl.MouseDown += chan_MouseDown;
                        newEl.MouseUp += chan_MouseUp;
                        newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked2);
                        newEl.Copyed += Copyed;
                        newEl.Deleted += Deleted;
                        newEl.SendtoBack += ResendtoBack;
                        newEl.BringForward += BringForward;
                        newEl.SendtoBottom += SendtoBottom;
                        newEl.BringTop += BringTop;
                        newEl.MouseDoubleClick += newEl_MouseDoubleClick2;
                        newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                        newEl.PT = new Point(info.pt.X, info.pt.Y);
                        Canvas.SetZIndex(newEl, info.zIndex);
                        _listEl.Add(newEl);
                    }
                    break;
                case Enum_ElementType.BUTTON:
                    {
                        us_button newEl = new us_button();
                        // Buttons get a cloned data object, like labels and images.
                        var buttonData = (info.elementData as UserButton).Clone();
                        newEl.DataContext = buttonData;
                        newEl.ElementType = Enum_ElementType.BUTTON;
                        canvas.Children.Add(newEl);
                        newEl.MouseDown += chan_MouseDown;
                        newEl.MouseUp += chan_MouseUp;
                        newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked3);
                        newEl.Copyed += Copyed;
                        newEl.Deleted += Deleted;
                        newEl.SendtoBack += ResendtoBack;
                        newEl.BringForward += BringForward;
                        newEl.SendtoBottom += SendtoBottom;
                        newEl.BringTop += BringTop;
                        newEl.MouseDoubleClick += newEl_MouseDoubleClick3;
                        newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                        newEl.PT = new Point(info.pt.X, info.pt.Y);
                        Canvas.SetZIndex(newEl, info.zIndex);
                        _listEl.Add(newEl);
                    }
                    break;
                case Enum_ElementType.CHECKBUTTON:
                    {
                        us_checkButton newEl = new us_checkButton();
                        // Check button data is cloned in the same way. A null elementData, or data
                        // of another type, would fail at Clone.
                        var checkButtonData = info.elementData as UserCheckButton;
                        newEl.DataContext = checkButtonData.Clone();
                        newEl.ElementType = Enum_ElementType.CHECKBUTTON;
                        canvas.Children.Add(newEl);
                        newEl.MouseDown += chan_MouseDown;
                        newEl.MouseUp += chan_MouseUp;
                        newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked4);
                        newEl.Copyed += Copyed;
                        newEl.Deleted += Deleted;
                        newEl.SendtoBack += ResendtoBack;
                        newEl.BringForward += BringForward;
                        newEl.SendtoBottom += SendtoBottom;
                        newEl.BringTop += BringTop;
                        newEl.MouseDoubleClick += newEl_MouseDoubleClick4;
                        newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                        newEl.PT = new Point(info.pt.X, info.pt.Y);
                        Canvas.SetZIndex(newEl, info.zIndex);
                        _listEl.Add(newEl);
                    }
                    break;
                case Enum_ElementType.ROUTE:
                    {
                        // Routes are built on us_button, as in drop and paste, with a cloned
                        // UserRoute.
                        us_button newEl = new us_button();
                        var routeData = info.elementData as UserRoute;
                        newEl.DataContext = routeData.Clone();
                        newEl.ElementType = Enum_ElementType.ROUTE;
                        canvas.Children.Add(newEl);
                        newEl.MouseDown += chan_MouseDown;
                        newEl.MouseUp += chan_MouseUp;
                        newEl.PropertyClicked += new RoutedEventHandler(newEl_PropertyClicked5);
                        newEl.Copyed += Copyed;
                        newEl.Deleted += Deleted;
                        newEl.SendtoBack += ResendtoBack;
                        newEl.BringForward += BringForward;
                        newEl.SendtoBottom += SendtoBottom;
                        newEl.BringTop += BringTop;
                        newEl.MouseDoubleClick += newEl_MouseDoubleClick5;
                        newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                        newEl.PT = new Point(info.pt.X, info.pt.Y);
                        Canvas.SetZIndex(newEl, info.zIndex);
                        _listEl.Add(newEl);
                    }
                    break;
                case Enum_ElementType.LEVEL:
                case Enum_ElementType.SLIDER:
                case Enum_ElementType.TEXTBOX:
                case Enum_ElementType.BORDER:
                case Enum_ElementType.BUTTON_MUTE:
                case Enum_ElementType.PLAYER:
                case Enum_ElementType.RECORDER:
                    {
                        // Drop and paste come here too, each with its own data object, which is
                        // attached directly. These kinds have no property dialog.
                        DragBaseElement newEl;
                        // Chooses the control class for the grouped kinds. Any type not listed
                        // before default becomes a us_recorder.
                        switch (info.elementType)
                        {
                            case Enum_ElementType.LEVEL: newEl = new us_level(); break;
                            case Enum_ElementType.SLIDER: newEl = new us_slider(); break;
                            case Enum_ElementType.TEXTBOX: newEl = new us_textbox(); break;
                            case Enum_ElementType.BORDER: newEl = new us_border(); break;
                            case Enum_ElementType.BUTTON_MUTE: newEl = new us_muteButton(); break;
                            case Enum_ElementType.PLAYER: newEl = new us_player(); break;
                            default: newEl = new us_recorder(); break;
                        }
                        // info.elementData is attached without cloning. Paste clones before
                        // calling, and drop builds fresh data, so each element still gets its own
                        // object.
                        newEl.DataContext = info.elementData;
                        newEl.ElementType = info.elementType;
                        canvas.Children.Add(newEl);
                        newEl.MouseDown += chan_MouseDown;
                        newEl.MouseUp += chan_MouseUp;
                        newEl.Copyed += Copyed;
                        newEl.Deleted += Deleted;
                        newEl.SendtoBack += ResendtoBack;
                        newEl.BringForward += BringForward;
                        newEl.SendtoBottom += SendtoBottom;
                        newEl.BringTop += BringTop;
                        newEl.PTChanged += new RoutedEventHandler(el_PTChanged);
                        newEl.PT = new Point(info.pt.X, info.pt.Y);
                        // Restores the stored stacking order. When an ElementInfo does not set
                        // zIndex, the control gets that field's default.
                        Canvas.SetZIndex(newEl, info.zIndex);
                        _listEl.Add(newEl);
                    }
                    break;
            }
        }

        #region 各个元素的操作
        /// <summary>
        /// Each selected element moves one step down from its own current z-index, so their
        /// relative order is kept.
        /// </summary>
        private void sendToBackSelected()
        {
            foreach (var chan in selectedElements)
            {
                sendToBack(chan);
            }
        }
        private void bringForwardSelected()
        {
            foreach (var chan in selectedElements)
            {
                bringForward(chan);
            }
        }
        private void bringTopSelected()
        {
            foreach (var chan in selectedElements)
            {
                bringTop(chan);
            }
        }
        private void sendToBottomSelected()
        {
            foreach (var chan in selectedElements)
            {
                sendToBottom(chan);
            }
        }
        /// <summary>
        /// Moves one step down from the element's current value. Example: ZIndex 0 becomes -1, and
        /// pressing again gives -2. Z-order changes record no command.
        /// </summary>
        private void sendToBack(DragBaseElement chan)
        {
            int index = Canvas.GetZIndex(chan);
            Canvas.SetZIndex(chan, --index);
        }
        /// <summary>
        /// Moves one step up. Example: ZIndex 3 becomes 4.
        /// </summary>
        private void bringForward(DragBaseElement chan)
        {
            int index = Canvas.GetZIndex(chan);
            Canvas.SetZIndex(chan, ++index);
        }
        /// <summary>
        /// Example: elements whose ZIndex values are 0, 2 and 5 put this element at 6. Max reads
        /// the ZIndex property of each element, while the new value is written with
        /// Canvas.SetZIndex.
        /// </summary>
        private void bringTop(DragBaseElement chan)
        {
            // Bring-to-top sets the element one above the highest ZIndex among all elements.
            // Send-to-bottom sets it one below the lowest.
            int index = _listEl.Max(u => u.ZIndex);
            Canvas.SetZIndex(chan, ++index);
        }
        /// <summary>
        /// Example: ZIndex values 0 and -3 put this element at -4.
        /// </summary>
        private void sendToBottom(DragBaseElement chan)
        {
            int index = _listEl.Min(u => u.ZIndex);
            Canvas.SetZIndex(chan, --index);
        }
        /// <summary>
        /// The copy from an element's own context menu copies the whole current selection, not only
        /// the element that raised the event.
        /// </summary>
        private void Copyed(object sender, RoutedEventArgs e)
        {
            executeCopy();
        }

        /// <summary>
        /// Likewise, delete from an element's menu removes every selected element as one undo
        /// entry.
        /// </summary>
        private void Deleted(object sender, RoutedEventArgs e)
        {
            executeDelete();
        }

        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BringForward(object sender, RoutedEventArgs e)
        {
            // Acts on every selected element, whichever element's menu raised the event. The same
            // holds for the other three z-order handlers.
            bringForwardSelected();
        }
        /// <summary>
        /// 置底
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendtoBottom(object sender, RoutedEventArgs e)
        {
            sendToBottomSelected();
        }
        /// <summary>
        /// 置顶
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BringTop(object sender, RoutedEventArgs e)
        {
            bringTopSelected();
        }

        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResendtoBack(object sender, RoutedEventArgs e)
        {
            sendToBackSelected();
        }

        /// <summary>
        /// 添加元素
        /// </summary>
        /// <param name="el"></param>
        private void addUIElement(DragBaseElement el)
        {

            // Makes el the only selected element. Each previous member is unmarked before the
            // collection is emptied, then el is marked and added. CollectionChanged is raised
            // twice, ending with resizing allowed for el.
            foreach (var item in selectedElements)
            {
                item.IsSelected = false;
            }
            selectedElements.Clear();//清空元素
            el.IsSelected = true;
            selectedElements.Add(el);
        }
        #endregion

        #region  各种元素的右键菜单事件
        /// <summary>
        /// The channel dialog opens both from the context menu and, through the handler below, from
        /// a left double-click.
        /// </summary>
        private void newChan_PropertyClicked(object c, RoutedEventArgs e)
        {
            showChanProperty(c);
        }

        private void newChan_MouseDoubleClick(object c, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                showChanProperty(c);
            }
        }

        /// <summary>
        /// Preset, label, image, button and check button elements each have a context-menu handler
        /// and a left-double-click handler that open the same dialog.
        /// </summary>
        private void newEl_PropertyClicked(object c, RoutedEventArgs e)
        {
            showPresetProperty(c);
        }

        private void newEl_MouseDoubleClick1(object c, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                showPresetProperty(c);
            }
        }

        private void newEl_PropertyClicked1(object c, RoutedEventArgs e)
        {
            showLabelProperty(c);
        }

        private void newEl_MouseDoubleClick(object c, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                showLabelProperty(c);
            }
        }

        private void newEl_PropertyClicked2(object c, RoutedEventArgs e)
        {
            showImageProperty(c);
        }

        private void newEl_MouseDoubleClick2(object c, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                showImageProperty(c);
            }
        }

        private void newEl_PropertyClicked3(object c, RoutedEventArgs e)
        {
            showButtonProperty(c);
        }

        private void newEl_MouseDoubleClick3(object c, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                showButtonProperty(c);
            }
        }

        private void newEl_PropertyClicked4(object c, RoutedEventArgs e)
        {
            showCheckButtonProperty(c);
        }

        private void newEl_MouseDoubleClick4(object c, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                showCheckButtonProperty(c);
            }
        }

        /// <summary>
        /// Route elements open the route dialog from the context menu and from a double-click.
        /// </summary>
        private void newEl_PropertyClicked5(object c, RoutedEventArgs e)
        {
            showRouteProperty(c);
        }

        private void newEl_MouseDoubleClick5(object c, MouseButtonEventArgs e)
        {
            showRouteProperty(c);
        }
        #endregion

        #region 背景
        /// <summary>
        /// 背景图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItem_property_Click(object sender, RoutedEventArgs e)
        {
            // The panel's own DataContext holds its background settings, apart from any element's
            // data.
            UserImage userData = base.DataContext as UserImage;

            // If the panel has no background data yet, a transparent UserImage is created and
            // stored as the DataContext for the dialog to edit.
            if (userData == null)
            {
                userData = new UserImage();
                userData.MBackground = new SolidColorBrush(Colors.Transparent);
                base.DataContext = userData;
            }

            // The dialog receives the UserImage object and edits it directly. Its result is not
            // read here, and no command is recorded for background changes.
            JALRENOR.View.Dialogs.wnd_backgroundProperty wnd = new JALRENOR.View.Dialogs.wnd_backgroundProperty(userData);
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wnd.ShowDialog();
        }

        /// <summary>
        /// 背景设置透明度（只有图片）
        /// </summary>
        /// <param name="c"></param>
        /// <param name="d"></param>
        private void setBackground_TransCompleted(object c, DSP.Protocol.NetEventArgs d)
        {
            // Receives the background settings in d.obj. Data of another type gives null, and
            // nothing is applied.
            var userData = d.obj as UserImage;

            // The background brush is applied only when the image file exists on disk.
            if (userData != null && File.Exists(userData.ImageURL))
            {
                this.Background = userData.MBackground;
            }
        }
        //背景颜色设置成功
        private void setBackground_ColorCompleted(object c, DSP.Protocol.NetEventArgs d)
        {
            // d.obj must hold a boxed Color. Unboxing any other type throws InvalidCastException.
            var color = (Color)d.obj;
            this.Background = new SolidColorBrush(color);
        }
        #endregion

        #region 画布
        /// <summary>
        /// Copy and paste from the canvas menu run the same methods as Ctrl+C and Ctrl+V.
        /// </summary>
        private void menuItem_copy_Click(object sender, RoutedEventArgs e)
        {
            executeCopy();
        }
        private void menuItem_paste_Click(object sender, RoutedEventArgs e)
        {
            executePaste();
        }
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuItem_selectAll_Click(object sender, RoutedEventArgs e)
        {
            executeSelectAll();
        }
        #endregion

        #region 对齐
        private void btn_alignLeft_Click(object sender, RoutedEventArgs e)
        {
            // The edge and averaging modes need no extra argument, so null is passed for c.
            alignElements(AlignType.LEFT, null);
        }

        /// <summary>
        /// 上对齐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_alignTop_Click(object sender, RoutedEventArgs e)
        {
            alignElements(AlignType.TOP, null);
        }

        private void btn_alignRight_Click(object sender, RoutedEventArgs e)
        {
            alignElements(AlignType.RIGHT, null);
        }

        private void btn_alignBottom_Click(object sender, RoutedEventArgs e)
        {
            alignElements(AlignType.BOTTOM, null);
        }

        /// <summary>
        /// 水平平均
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_alignh_Average_Click(object sender, RoutedEventArgs e)
        {
            alignElements(AlignType.HAVERAGE, null);
        }

        private void btn_alignv_Average_Click(object sender, RoutedEventArgs e)
        {
            alignElements(AlignType.VAVERAGE, null);
        }

        private void btn_alignh_Interval_Click(object sender, RoutedEventArgs e)
        {
            // The interval last entered is passed in as the dialog's starting value and is saved
            // again only when the dialog is confirmed.
            JALRENOR.View.Dialogs.wnd_alignInterval wnd = new JALRENOR.View.Dialogs.wnd_alignInterval(alignInterval);
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wnd.ShowDialog();
            // The spacing is saved and applied only when the dialog ends with a true result, so
            // cancelling keeps both the stored interval and the layout unchanged.
            if (wnd.DialogResult.Value)
            {
                alignInterval = wnd.Interval;
                alignElements(AlignType.HINTERVAL, wnd.Interval);
            }
        }


        /// <summary>
        /// Same dialog flow as horizontal interval alignment, applied on the Y axis and sharing the
        /// same stored interval.
        /// </summary>
        private void btn_alignv_Interval_Click(object sender, RoutedEventArgs e)
        {
            JALRENOR.View.Dialogs.wnd_alignInterval wnd = new JALRENOR.View.Dialogs.wnd_alignInterval(alignInterval);
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wnd.ShowDialog();
            if (wnd.DialogResult.Value)
            {
                alignInterval = wnd.Interval;
                alignElements(AlignType.VINTERVAL, wnd.Interval);
            }
        }
        #endregion

        #region Undo

        /// <summary>
        /// Does the same as Ctrl+Z. The button is enabled only while the undo stack is not empty.
        /// </summary>
        private void btn_undo_Click(object sender, RoutedEventArgs e)
        {
            executeUndo();
        }
        #endregion

        #region Redo

        /// <summary>
        /// Does the same as Ctrl+Y.
        /// </summary>
        private void btn_redo_Click(object sender, RoutedEventArgs e)
        {
            executeRedo();
        }
        #endregion

        #region 右键菜单的属性设置
        /// <summary>
        /// Opens one dialog for all selected channels when the clicked element is a channel and
        /// every selected element is a channel too. Otherwise nothing happens. The dialog receives
        /// the data of the whole selection, not only of the clicked channel, and every channel gets
        /// its own command.
        /// </summary>
        private void showChanProperty(object c)
        {
            us_channel item = c as us_channel;
            bool canSelectType = true;
            if (item != null)
            {
                // The shared channel dialog opens only when every selected element is a channel.
                // That is why the loop below can cast each selected element to us_channel.
                canSelectType = selectedElements.All(u => u.ElementType == Enum_ElementType.CHAN);
                if (canSelectType)
                {
                    // The clones are taken before the dialog opens, because the dialog writes
                    // straight into the live data objects.
                    List<OperateCmd> cmdList = new List<OperateCmd>();
                    List<UserChan> olddData = new List<UserChan>();
                    foreach (us_channel el in selectedElements)
                    {
                        UserChan userData = el.DataContext as UserChan;
                        olddData.Add(userData);
                        var cloned = userData.Clone();
                        // OldValue is a clone of the data taken before editing, and NewValue is
                        // the live object the dialog changes.
                        OperateCmd cmd = new OperateCmd() { ParentObj = canvas, OperateObj=el,OperateType= Enum_OperateType.PROPERTY,OldValue =cloned, NewValue=userData};
                        cmdList.Add(cmd);
                    }
                    // The dialog gets the list of live data objects, so one edit can change every
                    // selected channel at once.
                    DSP.View.Dialogs.wnd_chanProperty wnd = new DSP.View.Dialogs.wnd_chanProperty(olddData);
                    // The dialog is placed on screen just to the right of the element, using its
                    // canvas position converted to screen coordinates.
                    Point pt = new Point(Canvas.GetLeft(c as UIElement), Canvas.GetTop(c as UIElement));
                    //取得物理屏幕坐标
                    Point p = PointToScreen(pt);
                    // Example: a clicked element at canvas (100,40) that maps to screen (600,300)
                    // and is 80 wide puts the dialog at Left 680, Top 300.
                    wnd.Left = p.X + item.ActualWidth;
                    wnd.Top = p.Y;
                    if (wnd.ShowDialog().Value)
                    {
                        // A command is recorded only when the dialog returns true, so cancelling
                        // leaves the history unchanged.
                        recordCmd(cmdList, false);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the label dialog beside the clicked label and records one PROPERTY command when it
        /// is confirmed. A sender that is not a us_editLabel is ignored.
        /// </summary>
        private void showLabelProperty(object c)
        {
            us_editLabel item = c as us_editLabel;
            if (item != null)
            {
                UserLabel userData = item.DataContext as UserLabel;
                // The data is cloned before the dialog opens, because the dialog writes straight
                // into userData.
                var clonedata = userData.Clone();
                DSP.View.Dialogs.wnd_labelProperty wnd = new DSP.View.Dialogs.wnd_labelProperty(userData);
                Point pt = new Point(Canvas.GetLeft(c as UIElement), Canvas.GetTop(c as UIElement));
                //取得物理屏幕坐标
                Point p = PointToScreen(pt);
                wnd.Left = p.X + item.ActualWidth;
                wnd.Top = p.Y;
                if (wnd.ShowDialog().Value)
                {
                    List<OperateCmd> cmdList = new List<OperateCmd>();
                    var cmd=new OperateCmd() {ParentObj = canvas,OperateObj=item,OperateType = Enum_OperateType.PROPERTY,OldValue = clonedata, NewValue =userData };
                    cmdList.Add(cmd);
                    recordCmd(cmdList, false);
                }
            }
        }
        /// <summary>
        /// Same flow as the label dialog, for presets: clone first, edit the live object, and
        /// record a command only on confirmation.
        /// </summary>
        private void showPresetProperty(object c)
        {
            var item = c as us_preset;
            if (item != null)
            {
                UserPreset userData = item.DataContext as UserPreset;
                var clonedata = userData.Clone();
                DSP.View.Dialogs.wnd_presetProperty wnd = new DSP.View.Dialogs.wnd_presetProperty(userData);
                Point pt = new Point(Canvas.GetLeft(c as UIElement), Canvas.GetTop(c as UIElement));
                //取得物理屏幕坐标
                Point p = PointToScreen(pt);
                wnd.Left = p.X + item.ActualWidth;
                wnd.Top = p.Y;
                if (wnd.ShowDialog().Value)
                {
                    List<OperateCmd> cmdList = new List<OperateCmd>();
                    var cmd = new OperateCmd() { ParentObj = canvas, OperateObj = item, OperateType = Enum_OperateType.PROPERTY, OldValue = clonedata, NewValue = userData };
                    cmdList.Add(cmd);
                    recordCmd(cmdList, false);
                }
            }
        }
        /// <summary>
        /// Same clone, edit and record flow as the other dialogs. Left and Top are not assigned, so
        /// the image dialog opens at its own startup placement.
        /// </summary>
        private void showImageProperty(object c)
        {

            var item = c as us_image;
            if (item != null)
            {
                UserImage userData = item.DataContext as UserImage;
                var clonedata = userData.Clone();
                DSP.View.Dialogs.wnd_imageProperty wnd = new DSP.View.Dialogs.wnd_imageProperty(userData);
                Point pt = new Point(Canvas.GetLeft(c as UIElement), Canvas.GetTop(c as UIElement));
                //取得物理屏幕坐标
                Point p = PointToScreen(pt);
                if (wnd.ShowDialog().Value)
                {
                    List<OperateCmd> cmdList = new List<OperateCmd>();
                    var cmd = new OperateCmd() { ParentObj = canvas, OperateObj = item, OperateType = Enum_OperateType.PROPERTY, OldValue = clonedata, NewValue = userData };
                    cmdList.Add(cmd);
                    recordCmd(cmdList, false);
                }
            }
        }
        /// <summary>
        /// Same flow for buttons. Route elements are also us_button controls but are wired to
        /// showRouteProperty instead.
        /// </summary>
        private void showButtonProperty(object c)
        {
            us_button item = c as us_button;
            if (item != null)
            {
                UserButton userData = item.DataContext as UserButton;
                var clonedata = userData.Clone();
                DSP.View.Dialogs.wnd_buttonProperty wnd = new DSP.View.Dialogs.wnd_buttonProperty(userData);
                Point pt = new Point(Canvas.GetLeft(c as UIElement), Canvas.GetTop(c as UIElement));
                //取得物理屏幕坐标
                Point p = PointToScreen(pt);
                wnd.Left = p.X + item.ActualWidth;
                wnd.Top = p.Y;
                if (wnd.ShowDialog().Value)
                {
                    List<OperateCmd> cmdList = new List<OperateCmd>();
                    var cmd = new OperateCmd() { ParentObj = canvas, OperateObj = item, OperateType = Enum_OperateType.PROPERTY, OldValue = clonedata, NewValue = userData };
                    cmdList.Add(cmd);
                    recordCmd(cmdList, false);
                }
            }
        }
        /// <summary>
        /// Same flow for check buttons. The dialog edits userData in place, and the clone is what
        /// undo restores.
        /// </summary>
        private void showCheckButtonProperty(object c)
        {
            us_checkButton item = c as us_checkButton;
            if (item != null)
            {
                UserCheckButton userData = item.DataContext as UserCheckButton;

                var clonedata = userData.Clone();
                DSP.View.Dialogs.wnd_checkButtonProperty wnd = new DSP.View.Dialogs.wnd_checkButtonProperty(userData);
                Point pt = new Point(Canvas.GetLeft(c as UIElement), Canvas.GetTop(c as UIElement));
                //取得物理屏幕坐标
                Point p = PointToScreen(pt);
                wnd.Left = p.X + item.ActualWidth;
                wnd.Top = p.Y;
                if (wnd.ShowDialog().Value)
                {
                    List<OperateCmd> cmdList = new List<OperateCmd>();
                    var cmd = new OperateCmd() { ParentObj = canvas, OperateObj = item, OperateType = Enum_OperateType.PROPERTY, OldValue = clonedata, NewValue = userData };
                    cmdList.Add(cmd);
                    recordCmd(cmdList, false);
                }
            }
        }

        //路由属性
        private void showRouteProperty(object c)
        {

            // Only route elements are wired to this handler, so the DataContext of the us_button
            // reached here is a UserRoute.
            var item = c as us_button;
            if (item != null)
            {
                UserRoute userData = item.DataContext as UserRoute;
                var clonedata = userData.Clone();
                DSP.View.Dialogs.wnd_routeProperty wnd = new DSP.View.Dialogs.wnd_routeProperty(userData);
                Point pt = new Point(Canvas.GetLeft(c as UIElement), Canvas.GetTop(c as UIElement));
                //取得物理屏幕坐标
                Point p = PointToScreen(pt);
                wnd.Left = p.X + item.ActualWidth;
                wnd.Top = p.Y;
                if (wnd.ShowDialog().Value)
                {
                    List<OperateCmd> cmdList = new List<OperateCmd>();
                    var cmd = new OperateCmd() { ParentObj = canvas, OperateObj = item, OperateType = Enum_OperateType.PROPERTY, OldValue = clonedata, NewValue = userData };
                    cmdList.Add(cmd);
                    recordCmd(cmdList, false);
                }
            }
        }
        #endregion
    }
}
