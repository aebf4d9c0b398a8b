/*
 * Builds an undirected weighted graph of cities from the embedded Link resource and answers which
 * cities lie within a travel budget of a given one. The constructor reads the resource once. Each
 * line after the first is split on semicolons, with fields 1 and 2 naming two cities and field 3
 * their distance. FindPerimetre then starts a depth-first walk from each neighbour of the start
 * city, collecting every city reached before the budget runs out into the shared res list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ArmyProject
{
    /// <summary>
    /// An edge seen from one city: the neighbour it leads to and the distance to it.
    /// </summary>
    class RefNode
    {
        public int distance;
        public CitieNode node;
    }

    class CitieNode
    {
        public string name;
        public List<RefNode> linked;
    }

    partial class ParsingLinkTxt
    {
        /// <summary>
        /// Holds each city name once, and lookups match names exactly.
        /// </summary>
        List<CitieNode> ListNodes;
        /// <summary>
        /// Shared by FindPerimetre and FindRecursively, and reset at the start of each
        /// FindPerimetre call.
        /// </summary>
        List<string> res;

        public ParsingLinkTxt()
        {
            ListNodes = new List<CitieNode>();
            ReadFile();
        }

        public void ReadFile()
        {
            string str = Properties.Resources.Link;
            List<string> lines = str.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // The first line is skipped as a header in both passes.
            bool firstLine = false;

            foreach (string line in lines)
            {
                if (!firstLine)
                    firstLine = true;
                else
                {
                    List<string> tmp = line.Split(';').ToList();
                    if (ListNodes.Find(x => x.name == tmp[1]) == null)
                        ListNodes.Add(new CitieNode { name = tmp[1], linked = new List<RefNode>() });
                    if (ListNodes.Find(x => x.name == tmp[2]) == null)
                        ListNodes.Add(new CitieNode { name = tmp[2], linked = new List<RefNode>() });
                }
            }
            firstLine = false;
            // This pass runs after every city exists and adds each edge to both ends with the same
            // distance, so links are symmetric. int.Parse throws on a non-numeric distance.
            foreach (string line in lines)
            {
                if (!firstLine)
                    firstLine = true;
                else
                {
                    List<string> tmp = line.Split(';').ToList();
                    ListNodes.Find(x => x.name == tmp[1]).linked.Add(new RefNode { distance = int.Parse(tmp[3]), node = ListNodes.Find(x => x.name == tmp[2]) });
                    ListNodes.Find(x => x.name == tmp[2]).linked.Add(new RefNode { distance = int.Parse(tmp[3]), node = ListNodes.Find(x => x.name == tmp[1]) });
                }
            }
        }
        
        /// <summary>
        /// Returns the reachable cities, with a budget of two distance units per day; 3 days gives
        /// 6. The list is empty when no neighbour is within the budget.
        /// </summary>
        public List<string> FindPerimetre(string lastPos, int days)
        {
            res = new List<string>();

            CitieNode start = ListNodes.Find(x => x.name == lastPos);
            if (start == null || days > 30) {
                ShowNotHandled();
                return null;
            }
            foreach (RefNode dest in start.linked)
            {
                // Each neighbour gets a fresh full budget, so branches do not share their
                // spending.
                int dayleft = days * 2;
                FindRecursively(dest, dayleft);
            }
            // Distinct removes cities reached by several paths. The start city itself can appear
            // when a walk returns to it.
            res = res.Distinct().ToList();
            return res;
        }

        /// <summary>
        /// The message stands in a method of its own, so that the graph walk runs without WPF.
        /// </summary>
        private static void ShowNotHandled()
        {
            MessageBox.Show("Citie not handled or army not seen for more than five days.", "Sorry...", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public void FindRecursively(RefNode node, int days)
        {
            try
            {
                // A city is kept when its edge fits the remaining budget, including an exact fit.
                // With a budget of 6 and edges of 4 then 2, two cities are added and 0 is left.
                // With no visited set, a walk may go back along the edge it came by while budget
                // remains.
                if (days - node.distance >= 0 && node != null)
                {
                    res.Add(node.node.name);
                    days -= node.distance;
                    foreach (RefNode fnode in node.node.linked)
                    {
                        FindRecursively(fnode, days);
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                return;
            }
        }
    }
}
