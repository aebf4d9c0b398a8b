/*
 * Opens a window that marks, on a canvas, the city where each army was last reported in dark red
 * and, in orange, the cities it could have reached in the whole days since that report. The
 * constructor does all the drawing, and AddMarker places a dot and a label centred on a city's
 * coordinates.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ArmyProject
{
    /// <summary>
    /// Draws each army of the list at its last city and at the cities it may have reached since.
    /// </summary>
    public partial class MapRenderer : Window
    {
        public MapRenderer(List<ArmyDetails> armies)
        {
            InitializeComponent();
            TopBar.MouseLeftButtonDown += delegate { DragMove(); };
            List<City> cities = new XMLContent().Cities;
            ParsingLinkTxt parse = new ParsingLinkTxt();
            foreach (ArmyDetails army in armies)
            {
                // An army whose city name matches no loaded city gets no marker at all, not even
                // its reach.
                City last = cities.Find(x => x.Name == army.Citie);
                if (last == null)
                {
                    continue;
                }
                AddMarker(last, army.Name, Brushes.DarkRed);
                // Days counts only whole days, so a report from 3 days and 5 hours ago gives 3;
                // DateTime.Parse throws when Maj isn't readable as a date.
                int days = (DateTime.Now - DateTime.Parse(army.Maj)).Days;
                // With 0 days the perimeter is empty, as MapTests checks, so a report under a day
                // old gets only its red marker; a null result is treated the same way.
                List<string> reached = parse.FindPerimetre(army.Citie, days) ?? new List<string>();
                foreach (City city in cities.FindAll(x => reached.Contains(x.Name)))
                {
                    AddMarker(city, army.Name + " ?", Brushes.Orange);
                }
            }
        }

        private void AddMarker(City city, string text, Brush brush)
        {
            // The offset of 5, half of the dot's 10 pixels, centres the dot on posX and posY.
            Ellipse dot = new Ellipse { Width = 10, Height = 10, Fill = brush };
            Canvas.SetLeft(dot, city.posX - 5);
            Canvas.SetTop(dot, city.posY - 5);
            MapCanvas.Children.Add(dot);
            TextBlock label = new TextBlock { Text = text, Foreground = brush };
            // The label starts 6 pixels right of the centre, just clear of the dot, and 8 pixels
            // above it.
            Canvas.SetLeft(label, city.posX + 6);
            Canvas.SetTop(label, city.posY - 8);
            MapCanvas.Children.Add(label);
        }

        private void Button_Close(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
