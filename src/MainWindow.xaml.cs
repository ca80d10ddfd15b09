using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.IO;
using System.Windows.Markup;
using System.Windows.Ink;
using System.Xml;
using WF = System.Windows.Forms;

namespace Throughline
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The four lists below are parallel: index k in cards, cardLocs, cardText and cardOrder
        /// always describes the same card, so every add and remove must touch all four at the same
        /// index. selectedCard is an index into them, -1 for none.
        /// </summary>
        public int selectedCard = -1; //index of selected card
        /// <summary>
        /// Children of each card grid follow the order in the template XAML: 0 GroupBox (the card
        /// face), 1 right splitter, 2 top splitter, 3 left splitter, 4 bottom splitter, 5 title
        /// TextBox. Code throughout casts by these positions, so reordering the XAML breaks every
        /// card.
        /// </summary>
        public List<Grid> cards = new List<Grid>(); //List of displayed cards each with a nested grid of the components (titlebox, text, resizers)
        public List<Point> cardLocs = new List<Point>(); //Card Locations
        public List<TextMenu> cardText = new List<TextMenu>(); //List of all the text menus for each card.
        /// <summary>
        /// Values must be distinct. adjustCards visits cards by increasing value and skips any
        /// repeat, so a card sharing another's value is never repositioned. Gaps are fine; for
        /// example orders {0, 2, 5} lay out as first, second, third.
        /// </summary>
        public List<int> cardOrder = new List<int>(); //Order of each card, used for positioning cards.
        public string path; //File destination

        

        private Point oldMouseLoc;
        private int moveIndex = -1;
        public MainWindow()
        {
            InitializeComponent();
            template.Visibility = Visibility.Hidden;
            string[] allArgs = Environment.GetCommandLineArgs();
            if (allArgs.Length > 1)
            {
                // The first command-line argument is treated as a deck path and opened directly; a
                // file that cannot be read is reported in a message box.
                try { open(allArgs[1], null); }
                catch { System.Windows.MessageBox.Show("File not available."); }
            }
            else
            {
                // An empty string tells open to load the embedded instruction deck.
                try { open("", null); } //This won't work until the window is opened.
                catch { }
            }
        }
        /// <summary>
        /// Lays cards out left to right in cardOrder order, wrapping to a new row when the next
        /// card would pass the canvas edge. It reads ActualWidth and ActualHeight, so cards not yet
        /// measured count as zero size until the next layout pass.
        /// </summary>
        private void adjustCards()
        {
            //determines card positions, increases canvas height if the cards go off canvas vertically.
            double xPos = 0; //card x position on canvas
            double yPos = 0; //card y position on canvas
            double maxHeight = 0; //tallest card on a card level
            int currentIndex = -1; //Current index which starts at the first deck on the canvas.
            int minIndex = -1; //Minimum index of card. This is how we iterate over them by their assigned ordering and not their true order.
            int nextIndex = -1; //Iterative index.
            for (int k = 0; k < cards.Count; k++)
            {
                // Each pass finds the smallest order greater than the last one placed. This acts
                // as a selection sort, so an order more than 10000 above the previous one is never
                // found and its card is not placed.
                nextIndex = minIndex + 10000;
                for (int l = 0; l < cardOrder.Count; l++)
                {
                    if (cardOrder[l] > minIndex && cardOrder[l] < nextIndex)
                    {
                        nextIndex = cardOrder[l];
                        currentIndex = l;
                    }
                }
                // Reached early when orders repeat, because the strict greater-than comparison
                // skips the duplicates.
                if (nextIndex == minIndex + 10000) //If no new index is found, we are done. We iterate only up to the number of cards, implying this only happens on the last card.
                {
                    break;
                }
                minIndex = nextIndex;

                // Wraps when the card would not fit with 10 px to spare. For example, on an 800 px
                // canvas, a 170 px card starting at x = 630 wraps because 630 > 800 - 170 - 10 =
                // 620.
                if (xPos > canvas.ActualWidth - ((GroupBox)cards[currentIndex].Children[0]).ActualWidth - 10)
                {
                    xPos = 0;
                    // Each row is as tall as its tallest card, so shorter cards in a row leave
                    // blank space below them.
                    yPos += maxHeight;
                    maxHeight = 0;
                }
                cardLocs[currentIndex] = new Point(xPos, yPos);
                Canvas.SetLeft(cards[currentIndex], cardLocs[currentIndex].X);
                Canvas.SetTop(cards[currentIndex], cardLocs[currentIndex].Y);
                if (((GroupBox)cards[currentIndex].Children[0]).ActualHeight > maxHeight)
                {
                    maxHeight = ((GroupBox)cards[currentIndex].Children[0]).ActualHeight;
                }
                // 20 px of horizontal spacing between cards.
                xPos += ((GroupBox)cards[currentIndex].Children[0]).ActualWidth + 20;
            }
            if (yPos + maxHeight > canvas.ActualHeight)
            {
                // Only ever grows the canvas, with 120 px of slack below the last row. Removing
                // cards does not shrink it back.
                canvas.Height = yPos + maxHeight + 120;
            }
        }
        /// <summary>
        /// XamlWriter does not save event handlers, so every copy must have its splitter and title
        /// handlers attached again by the caller. The template itself stays hidden; copies are made
        /// visible explicitly.
        /// </summary>
        private Grid newGrid()
        {
            //Create a card grid by serializing and unserializing an xml grid to prevent shallow copying.
            string template = XamlWriter.Save(this.template); //get string of xml
            StringReader stringReader = new StringReader(template); //create text stream from string
            XmlTextReader xmlReader = new XmlTextReader(stringReader); //Create xml reader from stream
            Grid g = (Grid)XamlReader.Load(xmlReader); //convert to grid
            return g;
        }
        /// <summary>
        /// A Block can belong to only one document, so blocks are copied before they are added to a
        /// save, export or print document. This leaves the cards' own documents intact.
        /// </summary>
        private Block newBlock(Block block)
        {
            //Create a block by serializing and unserializing it to prevent shallow copying.
            string template = XamlWriter.Save(block);
            StringReader stringReader = new StringReader(template);
            XmlTextReader xmlReader = new XmlTextReader(stringReader);
            Block g = (Block)XamlReader.Load(xmlReader);
            return g;
        }
        private void addNode(object sender, RoutedEventArgs e)
        {
            Grid g = newGrid();
            g.Visibility = Visibility.Visible;
            cards.Add(g);
            // The location is a placeholder; adjustCards sets the real one.
            cardLocs.Add(new Point(0, 0)); 
            cardText.Add(new TextMenu()); 
            int max = -1;
            foreach (int i in cardOrder)
            {
                if (max < i)
                {
                    max = i;
                }
            }
            // Appends the card after all others; the order becomes 0 when the deck is empty.
            cardOrder.Add(max + 1);
            ((TextBox)g.Children[5]).Text = "New Card";
            ((TextBox)g.Children[5]).SizeChanged += resizeTextBox;//Forcing the card title to stay centered
            ((GridSplitter)g.Children[4]).DragDelta += resizeY; //These four lines set the events of the card resizers.
            ((GridSplitter)g.Children[3]).DragDelta += resizeX;
            ((GridSplitter)g.Children[2]).DragDelta += resizeY;
            ((GridSplitter)g.Children[1]).DragDelta += resizeX;
            // Must be on the canvas before select and adjustCards, which read its rendered size.
            canvas.Children.Add(cards[cards.Count - 1]);
            select(cards.Count - 1);
            adjustCards();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            adjustCards();
        }
        
        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            moveIndex = -1;
            oldMouseLoc = Mouse.GetPosition(canvas);
            for (int k = 0; k < cards.Count; k++)
            {
                //Checks bounds. The card title head is where I set the bounds as it is the only part you're really supposed to click on anyway.
                double left = cardLocs[k].X + cards[k].ColumnDefinitions[0].ActualWidth;
                double top = cardLocs[k].Y + cards[k].RowDefinitions[0].ActualHeight;
                // When cards overlap, the last match in list order wins both selection and
                // dragging.
                if (left < oldMouseLoc.X && left + ((GroupBox)cards[k].Children[0]).ActualWidth > oldMouseLoc.X
                    && top < oldMouseLoc.Y && top + ((GroupBox)cards[k].Children[0]).ActualHeight > oldMouseLoc.Y)
                {
                    select(k);
                    moveIndex = k;
                }
            }
            // Double click opens the text window modally, whereas the Text button opens it
            // modeless; a text window that is already open is brought to the front instead.
            if(e.ClickCount > 1 && selectedCard > -1 && selectedCard < cards.Count) //Double clicking opens the card menu
            {
                cardText[selectedCard].Title = ((TextBox)cards[selectedCard].Children[5]).Text; //Sets the title accordingly. This is why we have cardText, so that each card the user edits only when they want to as opposed to constantly.
                if (cardText[selectedCard].IsVisible)
                    cardText[selectedCard].Activate();
                else
                    cardText[selectedCard].ShowDialog();
            }
        }
        /// <summary>
        /// i must be a valid card index; there is no check on the new value.
        /// </summary>
        private void select(int i)
        {
            if (selectedCard != -1 && selectedCard < cards.Count)
            {
                ((GroupBox)cards[selectedCard].Children[0]).BorderThickness = new Thickness(0); //Set highlight color/removal of old card
            }
            selectedCard = i; //Set index.
            ((GroupBox)cards[selectedCard].Children[0]).BorderThickness = new Thickness(2); //Set highlight color/remove of new card.
        }
        /// <summary>
        /// Drags by the change since the previous move event. cardLocs is updated as the card
        /// moves, so the drop handler sees its final position.
        /// </summary>
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && moveIndex != -1)
            {
                Vector mouseVector = Mouse.GetPosition(canvas) - oldMouseLoc; //Finds resultant mouse vector.
                Canvas.SetLeft(cards[moveIndex], cardLocs[moveIndex].X + mouseVector.X);
                Canvas.SetTop(cards[moveIndex], cardLocs[moveIndex].Y + mouseVector.Y);//Move the card based on mouse vector
                cardLocs[moveIndex] += (mouseVector); //Update the card
                oldMouseLoc = Mouse.GetPosition(canvas); //Update old mouse location.
            }
        }
        private void canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Finds the slot to drop into. A phantom copy of the dragged card is appended with
            // an order above every real one so that adjustCards computes where "after the last
            // card" lies.
            if (moveIndex != -1)//If a card was moved
            {
                Point resultantLoc = cardLocs[moveIndex];
                // cards now holds the same Grid twice, which is why the phantom is always removed
                // before any return.
                cardLocs.Add(cardLocs[moveIndex]);
                cards.Add(cards[moveIndex]);
                cardOrder.Add(cardOrder.Max() + 1); //Temporary Card Order.
                adjustCards();
                double minDist = double.MaxValue;
                int newIndex = -1; //Find the card closest to the resultant location of the card.
                for (int k = 0; k < cardLocs.Count; k++)
                {
                    // Squared distance between the slot and the drop point. The phantom index
                    // itself can win, meaning the drop was past the last card.
                    if ((((cardLocs[k].X - resultantLoc.X) * (cardLocs[k].X - resultantLoc.X) + (cardLocs[k].Y 
                        - resultantLoc.Y) * (cardLocs[k].Y - resultantLoc.Y)) < minDist))
                        {
                        minDist = ((cardLocs[k].X - resultantLoc.X) * (cardLocs[k].X - resultantLoc.X) + (cardLocs[k].Y 
                            - resultantLoc.Y) * (cardLocs[k].Y - resultantLoc.Y));//Brute forced distance
                        newIndex = k;
                    }
                }
                cardLocs.RemoveAt(cardLocs.Count - 1); //Get rid of the moved card's temporary card.
                cards.RemoveAt(cards.Count - 1);
                cardOrder.RemoveAt(cardOrder.Count - 1);
                // Nearest to the phantom slot: the card moves to the end.
                if (newIndex == cards.Count) //Moving a new card too the back of a deck.
                {
                    int max = -1;
                    foreach (int i in cardOrder)
                    {
                        if (max < i)
                        {
                            max = i;
                        }
                    }
                    cardOrder[moveIndex] = max + 1;
                }
                else
                {
                    // When moving forward in the order, the target becomes the next card after the
                    // one dropped on, so the moved card lands just past it.
                    if (cardOrder[moveIndex] < cardOrder[newIndex])
                    {
                        minDist = 1000000;
                        int currentOrder = cardOrder[newIndex];
                        for (int l = 0; l < cardOrder.Count; l++)//Brute force the distance between the new index and its neighbors "in front of it".
                        {
                            if (cardOrder[l] > currentOrder && cardOrder[l] < minDist)
                            {
                                minDist = cardOrder[l];
                                newIndex = l;
                            }
                        }
                        // No card follows the target, so the moved card goes to the end.
                        if (minDist == 1000000)
                        {
                            int max = -1;
                            foreach (int i in cardOrder)
                            {
                                if (max < i)
                                {
                                    max = i;
                                }
                            }
                            cardOrder[moveIndex] = max + 1;//Adds to the deck.
                            adjustCards();
                            moveIndex = -1;
                            return;
                        }
                    }
                    int currentCard = cardOrder[newIndex];
                    int prevIndex = -1;
                    // Opens a gap at the target's order by bumping it and then any card that now
                    // collides, restarting the scan after each bump (i = -1). For example, orders
                    // 0,1,2,3 with card 3 dropped on card 1 become 0,2,3,4, and the moved card
                    // then takes 2 - 1 = 1.
                    for (int i = 0; i < cardOrder.Count; i++) //This is a total brute force, basically if two cards have the same deck index we move the pushed one forward.
                    {
                        if ((prevIndex != i) && cardOrder[i] == currentCard)
                        {
                            cardOrder[i]++;
                            currentCard++;
                            prevIndex = i;
                            i = -1;
                        }
                    }
                    // The target was bumped by one above, so order - 1 is the freed value.
                    cardOrder[moveIndex] = cardOrder[newIndex] - 1;//move the new card to the appropriate deck.
                    adjustCards();
                }
                moveIndex = -1; //reset the move index.
            }
        }

        private void template_LayoutUpdated(object sender, EventArgs e)
        {
            // Skipped during a drag so that relayout does not snap the dragged card back to its
            // slot.
            if(moveIndex == -1) //Sometimes if you move a card it is moved due to a layout update. This fixes that.
            {
                adjustCards();
            }
        }
        private void minus_Click(object sender, RoutedEventArgs e)
        {
            // The selection is clamped into range before removing, so some card is always removed
            // when any exist.
            if (cards.Count == 0) return; //prevents index out of bounds error
            if (selectedCard > cards.Count - 1)
            {
                select(cards.Count - 1);
            }
            if (selectedCard < 0)//prevents index out of bounds error
            {
                select(0);
            }
            canvas.Children.Remove(cards[selectedCard]); //Removes from UI
            cards.RemoveAt(selectedCard);
            cardLocs.RemoveAt(selectedCard);//Cleanups
            cardText.RemoveAt(selectedCard);
            cardOrder.RemoveAt(selectedCard);
            // Leaves selectedCard pointing at the card that took the removed one's index, or at
            // the new last card.
            if (cards.Count == 0) return;
            if (selectedCard > cards.Count - 1)//prevents index out of bounds error
            {
                select(cards.Count - 1);
            }
            else //Refresh.
            {
                select(selectedCard);
            }
        }
        private void textmenu_Click(object sender, RoutedEventArgs e)
        {
            //opens the text menu of the selected card.
            if (selectedCard < 0 || selectedCard > cardText.Count - 1) return;
            cardText[selectedCard].Title = ((TextBox)cards[selectedCard].Children[5]).Text;
            cardText[selectedCard].Show();
        }
        private void color_Click(object sender, RoutedEventArgs e)
        {
            //opens the color dialog and sets the background color.
            if (selectedCard < 0 || selectedCard > cards.Count - 1) return;
            WF.ColorDialog c = new WF.ColorDialog();
            // System.Windows.Forms colour is converted channel by channel into a WPF colour,
            // keeping alpha.
            if (c.ShowDialog() == WF.DialogResult.OK) //Needed to use WF because of general namespace issues.
            {
                ((GroupBox)cards[selectedCard].Children[0]).Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.Color.A, c.Color.R, c.Color.G, c.Color.B));
            }
        }
        /// <summary>
        /// Modeless TextMenu windows would otherwise keep the process alive after the main window
        /// closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            //Force closes the program and all question windows.
            Environment.Exit(0);
        }
        private void clear()
        {
            //Clears deck.
            foreach (TextMenu m in cardText)
            {
                m.Visibility = Visibility.Hidden;
            }
            // Removes every canvas child, including the hidden template grid. newGrid still works
            // because it serialises the template object, not the canvas.
            canvas.Children.Clear();
            selectedCard = -1;
            moveIndex = -1;
            cards.Clear();
            cardLocs.Clear();
            cardText.Clear();
            cardOrder.Clear();
        }
        /// <summary>
        /// sender is either a menu or button source, or a string path (the command-line path or an
        /// empty string for the instruction deck). path is set to the dialog's FileName after a load,
        /// which is empty for the string cases, so the next save asks for a file.
        /// </summary>
        private void open(object sender, RoutedEventArgs e)
        {
            //Opens a deck file.
            WF.OpenFileDialog f = new WF.OpenFileDialog();
            f.Filter = "deck files (*.deck) | *.deck";

            FlowDocument doc = new FlowDocument();
            TextRange v = new TextRange(doc.ContentStart, doc.ContentEnd);
            if (sender.GetType() != ("".GetType())) //Checks if this is a file loading, inelegant but it works.
            {
                if (f.ShowDialog() == WF.DialogResult.OK && File.Exists(f.FileName))
                {
                    // The current deck is cleared once a file is chosen, even if loading it then
                    // fails.
                    clear(); //Overwriting always. 
                    try
                    {
                        using (FileStream file = new FileStream(f.FileName, FileMode.Open)) //Open a file stream.
                        {
                            v.Load(file, DataFormats.Rtf); //Load the flowdocument.
                        }
                    }
                    catch
                    {
                        System.Windows.MessageBox.Show("File not available."); //File not available alert.
                        return;
                    }
                }
                else
                    return; //Cancelled: the deck and its path stay as they were.
            }
            else if ((string)sender != "") //String being sent in indicates a path passed in from the command line. ex -> Throughline.exe path/to/file
            {
                clear();
                TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);
                
                using (FileStream file = new FileStream((string)sender, FileMode.Open)) //Open a file stream.
                {
                    range.Load(file, DataFormats.Rtf); //Load the flowdocument.
                }
            }
            else //Setting this to a blank string will load a deck with instructions at first run.
            {
                clear();
                TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);
                Stream s = System.Windows.Application.ResourceAssembly.GetManifestResourceStream("Throughline.Instructions.deck");
                range.Load(s, DataFormats.Rtf);
                s.Close();
            }
            // File layout per card: title paragraph (its font is the title font), colour text such
            // as #FFFFFFE0, width, height, order, then content blocks, then the separator line. A
            // deck without a trailing separator leaves the last card in content state without
            // harm.
            int caseFlag = 0; //Which part of the current card is read next: title, color, width, height, order, then content blocks up to the separator.
            // Blocks are copied to an array first because adding one to a card's document removes
            // it from doc, which would upset iterating doc.Blocks directly.
            Block[] returnList = new Block[doc.Blocks.Count];
            doc.Blocks.CopyTo(returnList, 0);
            // A paragraph that is not in deck layout, as in an ordinary rich text file, fails to
            // parse; the partly read deck is then cleared.
            try
            {
                for (int j = 0; j < returnList.Length; j++)
                {
                    if (caseFlag == 0)
                    {
                        Grid g = newGrid();
                        g.Visibility = Visibility.Visible;
                        cards.Add(g);
                        cardLocs.Add(new Point(0, 0));
                        cardText.Add(new TextMenu());
                        int max = -1;
                        foreach (int i in cardOrder)
                        {
                            if (max < i)
                            {
                                max = i;
                            }
                        }
                        cardOrder.Add(max + 1);
                        ((TextBox)g.Children[5]).Text = "New Card";
                        ((TextBox)g.Children[5]).SizeChanged += resizeTextBox;
                        ((GridSplitter)g.Children[4]).DragDelta += resizeY;
                        ((GridSplitter)g.Children[3]).DragDelta += resizeX;
                        ((GridSplitter)g.Children[2]).DragDelta += resizeY;
                        ((GridSplitter)g.Children[1]).DragDelta += resizeX;
                        canvas.Children.Add(cards[cards.Count - 1]);
                        select(cards.Count - 1);
                        adjustCards();
                        // The title's text and font come from this paragraph's text and font
                        // properties.
                        TextRange range = new TextRange(returnList[j].ContentStart, returnList[j].ContentEnd);

                        ((TextBox)g.Children[5]).Text = range.Text;
                        ((TextBox)g.Children[5]).FontFamily = returnList[j].FontFamily;
                        ((TextBox)g.Children[5]).FontSize = returnList[j].FontSize;
                        ((TextBox)g.Children[5]).FontStyle = returnList[j].FontStyle;
                        ((TextBox)g.Children[5]).FontWeight = returnList[j].FontWeight;
                        ((TextBox)g.Children[5]).UpdateLayout();
                        // Run again after the title font changes, because card size depends on it.
                        adjustCards();
                        caseFlag = 1;
                    }
                    else if (caseFlag == 1)
                    {
                        BrushConverter bc = new BrushConverter();
                        TextRange range = new TextRange(returnList[j].ContentStart, returnList[j].ContentEnd);
                        ((GroupBox)cards[cards.Count - 1].Children[0]).Background = ((SolidColorBrush)bc.ConvertFromString(range.Text));
                        caseFlag = 2;
                    }
                    else if (caseFlag == 2)
                    {
                        TextRange range = new TextRange(returnList[j].ContentStart, returnList[j].ContentEnd);
                        // Numbers are parsed with the current culture, matching how save wrote them
                        // with ToString.
                        cards[cards.Count - 1].ColumnDefinitions[1].Width = new GridLength(double.Parse(range.Text));
                        caseFlag = 3;
                    }
                    else if (caseFlag == 3)
                    {
                        TextRange range = new TextRange(returnList[j].ContentStart, returnList[j].ContentEnd);
                        cards[cards.Count - 1].RowDefinitions[1].Height = new GridLength(double.Parse(range.Text));
                        caseFlag = 4;
                    }
                    else if (caseFlag == 4)
                    {
                        TextRange range = new TextRange(returnList[j].ContentStart, returnList[j].ContentEnd);
                        // Overwrites the order assigned on creation; duplicates in the file are kept
                        // as they are.
                        cardOrder[cardOrder.Count - 1] = int.Parse(range.Text);
                        cardText[cardText.Count - 1].text.Document.Blocks.Clear();
                        caseFlag = 5;
                    }
                    else if(caseFlag == 5)
                    {
                        TextRange range = new TextRange(returnList[j].ContentStart, returnList[j].ContentEnd);
                        // Must match the separator written by save exactly; any paragraph that
                        // differs, even by whitespace, becomes card content.
                        if (range.Text == "_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_")
                        {
                            caseFlag = 0;
                        }
                        else
                        {
                            cardText[cardText.Count - 1].text.Document.Blocks.Add(returnList[j]);
                        }
                    }
                }
            }
            catch
            {
                clear();
                System.Windows.MessageBox.Show("File is not a deck.");
                return;
            }
            adjustCards();
            // After a command-line or instruction load this is the unused dialog's empty FileName.
            path = f.FileName;
        }
        private void Font_Click(object sender, RoutedEventArgs e)
        {
            //Opens the font dialog and sets the font of the content of the selected card.
            if (selectedCard < 0 || selectedCard > cards.Count - 1) return;
            WF.FontDialog f = new WF.FontDialog();
            if (f.ShowDialog() == WF.DialogResult.OK)
            {
                ((TextBox)cards[selectedCard].Children[5]).FontFamily = new System.Windows.Media.FontFamily(f.Font.FontFamily.Name);
                ((TextBox)cards[selectedCard].Children[5]).FontSize = f.Font.Size;
                if (f.Font.Italic)
                {
                    ((TextBox)cards[selectedCard].Children[5]).FontStyle = FontStyles.Italic;
                }
                else
                {
                    ((TextBox)cards[selectedCard].Children[5]).FontStyle = FontStyles.Normal;
                }
                if (f.Font.Bold)
                {
                    ((TextBox)cards[selectedCard].Children[5]).FontWeight = FontWeights.Bold;
                }
                else
                {
                    ((TextBox)cards[selectedCard].Children[5]).FontWeight = FontWeights.Normal;
                }
               
            }
        }
        private void titleColor_Click(object sender, RoutedEventArgs e)
        {
            //Opens the color dialog and sets the text color of the selected card.
            if (selectedCard < 0 || selectedCard > cards.Count - 1) return;
            WF.ColorDialog c = new WF.ColorDialog();
            if (c.ShowDialog() == WF.DialogResult.OK)
            {
                ((TextBox)cards[selectedCard].Children[5]).Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.Color.A, c.Color.R, c.Color.G, c.Color.B));
            }
        }
        private void save(object sender, RoutedEventArgs e)
        {
            //save the flowdocument as an rtf
            if (cardText.Count == 0) return;
            WF.DialogResult x;
            // An empty or null path prompts for a file; otherwise the deck is saved over the
            // current path without asking.
            if (path == "" || path == null) //You need a new file
            {
                WF.SaveFileDialog f = new WF.SaveFileDialog();
                f.Filter = "deck files (*.deck) | *.deck";
                x = f.ShowDialog();
                // When the dialog is cancelled, path becomes empty, so the next save prompts
                // again.
                path = f.FileName;
                
            }
            else //You're editing a file in memory, no need to hit the filepath.
            {
                x = WF.DialogResult.OK;
            }
            FlowDocument doc = new FlowDocument();
            if(x == WF.DialogResult.OK)
            {
                // Writes in list order, not cardOrder; the order number is stored per card and
                // restored on open.
                int k = cardText.Count;
                for (int j = 0; j < k; j++)
                {
                    char[] flag = new char[1];
                    flag[0] = '*';                   
                    Paragraph p2 = new Paragraph(new Run((((TextBox)cards[j].Children[5]).Text)));
                    p2.FontFamily = ((TextBox)cards[j].Children[5]).FontFamily;
                    p2.FontSize = ((TextBox)cards[j].Children[5]).FontSize;
                    p2.FontStyle = ((TextBox)cards[j].Children[5]).FontStyle;
                    p2.FontWeight = ((TextBox)cards[j].Children[5]).FontWeight;
                    doc.Blocks.Add(p2);
                    // Color.ToString gives the #AARRGGBB text that open parses back. The cast
                    // requires the card background to be a SolidColorBrush.
                    doc.Blocks.Add(new Paragraph(new Run((((SolidColorBrush)((GroupBox)cards[j].Children[0]).Background).Color.ToString()))));
                    // Saves the rendered size, so a card that has not been laid out yet is saved
                    // with size 0.
                    doc.Blocks.Add(new Paragraph(new Run(cards[j].ColumnDefinitions[1].ActualWidth.ToString().Trim(flag))));
                    doc.Blocks.Add(new Paragraph(new Run(cards[j].RowDefinitions[1].ActualHeight.ToString().Trim(flag))));
                    doc.Blocks.Add(new Paragraph(new Run(cardOrder[j].ToString())));
                    List<Block> flowDocs = new List<Block>(cardText[j].text.Document.Blocks);
                    int i;
                    for (i = 0; i < flowDocs.Count; i++)
                    {
                        doc.Blocks.Add(newBlock(flowDocs[i]));
                        // Left alignment is copied onto the saved copy explicitly, because the
                        // copy otherwise did not keep it.
                        if (flowDocs[i].TextAlignment == TextAlignment.Left) //This stupid block of logic is the result of a bug that set all of my saved lefts into justifys and I have no idea why.
                        {
                            doc.Blocks.LastBlock.TextAlignment = TextAlignment.Left;
                        }
                    }
                    doc.Blocks.Add(new Paragraph(new Run("_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_-_"))); //Seperator
                }
                TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);
                try
                {
                    using (FileStream file = new FileStream(path, FileMode.Create)) //Open a file stream.
                    {
                        range.Save(file, DataFormats.Rtf); //Save a file stream.
                    }
                }
                catch
                {
                    System.Windows.MessageBox.Show("File not available."); //You have the file opened already or have no permission.
                }
            }
        }
        /// <summary>
        /// Bulleted titles and content only; it cannot be reopened as a deck. Cards appear in list
        /// order rather than board order.
        /// </summary>
        private void export(object sender, RoutedEventArgs e)
        {
            //Save the flowdocument as an rtf without writes/appends of colors/heights/orders. basically just the content of the cards.
            if (cardText.Count == 0) return;
            WF.DialogResult x;
            WF.SaveFileDialog f = new WF.SaveFileDialog();
            f.Title = "Export Cards";
            f.Filter = "Rich Text Files (*.Rtf) | *.rtf";
            x = f.ShowDialog();
            string exportPath = f.FileName;
            

            FlowDocument doc = new FlowDocument();
            if (x == WF.DialogResult.OK)
            {
                int k = cardText.Count;
                for (int j = 0; j < k; j++)
                {
                    doc.Blocks.Add(new Paragraph());
                    Paragraph p2 = new Paragraph(new Run("• " + ((TextBox)cards[j].Children[5]).Text));
                    p2.FontFamily = ((TextBox)cards[j].Children[5]).FontFamily;
                    p2.FontSize = ((TextBox)cards[j].Children[5]).FontSize;
                    p2.FontStyle = ((TextBox)cards[j].Children[5]).FontStyle;
                    p2.FontWeight = ((TextBox)cards[j].Children[5]).FontWeight;
                    doc.Blocks.Add(p2);
                    List<Block> flowDocs = new List<Block>(cardText[j].text.Document.Blocks);

                    for (int i = 0; i < flowDocs.Count; i++)
                    {
                        doc.Blocks.Add(newBlock(flowDocs[i]));
                    }  
                }
                TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);
                try
                {
                    using (FileStream file = new FileStream(exportPath, FileMode.Create)) //Open a file stream.
                    {
                        range.Save(file, DataFormats.Rtf); //Save a file stream.
                    }
                }
                catch
                {
                    System.Windows.MessageBox.Show("File not available."); //You have the file opened already or have no permission.
                }
            }
        }
        /// <summary>
        /// Same content as export, paginated to the chosen printer.
        /// </summary>
        private void print(object sender, RoutedEventArgs e)
        {
            //Print behavior code.
            if (cardText.Count == 0) return;
            PrintDialog p = new PrintDialog();
            if (p.ShowDialog().GetValueOrDefault())
            {
                FlowDocument flow = new FlowDocument();
                int k = cardText.Count;
                for (int j = 0; j < k; j++)
                {
                    flow.Blocks.Add(new Paragraph());
                    Paragraph p2 = new Paragraph(new Run("• " + ((TextBox)cards[j].Children[5]).Text));
                   
                    p2.FontFamily = ((TextBox)cards[j].Children[5]).FontFamily;
                    p2.FontSize = ((TextBox)cards[j].Children[5]).FontSize;
                    p2.FontStyle = ((TextBox)cards[j].Children[5]).FontStyle;
                    p2.FontWeight = ((TextBox)cards[j].Children[5]).FontWeight;
                    flow.Blocks.Add(p2);
                    List<Block> flowDocs = new List<Block>(cardText[j].text.Document.Blocks);

                    for (int i = 0; i < flowDocs.Count; i++)
                    {
                        flow.Blocks.Add(newBlock(flowDocs[i]));
                    }
                }
                p.PrintDocument(((IDocumentPaginatorSource)flow).DocumentPaginator, "Print Cards");
            }
        }

        /// <summary>
        /// Shifts the title by half the size change on each side to keep it centred. For example,
        /// dragging 20 px adds 10 px to both the left and right margins.
        /// </summary>
        private void resizeX(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // The following methods keep the card title centered while the card is resized.
            adjustCards();
            TextBox t = (TextBox)((Grid)((GridSplitter)sender).Parent).Children[5];
            t.Margin = new Thickness(t.Margin.Left + e.HorizontalChange / 2, t.Margin.Top, t.Margin.Right + e.HorizontalChange / 2, t.Margin.Bottom);
        }
        private void resizeY(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            adjustCards();
            TextBox t = (TextBox)((Grid)((GridSplitter)sender).Parent).Children[5];
            t.Margin = new Thickness(t.Margin.Left, t.Margin.Top + e.VerticalChange / 2, t.Margin.Right, t.Margin.Bottom + e.VerticalChange / 2);
        }
        /// <summary>
        /// Centres the title within the card face. For example, a 150 px column and a 60 px title
        /// give a left margin of (150 - 60) / 2 = 45. Right and bottom margins are left untouched.
        /// </summary>
        private void resizeTextBox(object sender, SizeChangedEventArgs e)
        {
            ((TextBox)sender).Margin = new Thickness((((Grid)((TextBox)sender).Parent).ColumnDefinitions[1].ActualWidth / 2) - e.NewSize.Width / 2, (((Grid)((TextBox)sender).Parent).RowDefinitions[1].ActualHeight / 2) - e.NewSize.Height / 2, ((TextBox)sender).Margin.Right, ((TextBox)sender).Margin.Bottom);
        }

        /// <summary>
        /// Does nothing on an empty board, so path is kept in that case.
        /// </summary>
        private void clearButton(object sender, RoutedEventArgs e)
        {
            if (cards.Count == 0) return;
            clear();
            path = null;
        }
        /// <summary>
        /// Clears path so that save prompts for a file, then restores the old path, so the deck
        /// keeps its previous save target afterwards.
        /// </summary>
        private void saveAs(object sender, RoutedEventArgs e)
        {
            //Save As function basically.
            string x = path;
            path = null;
            save(sender, e);
            path = x;
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
