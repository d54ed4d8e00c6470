/*
 * Extension and helper methods for the add-in. They convert release flags into connectivity
 * records, convert units through Statics.Feet, and search, de-duplicate and rank collections. They
 * also handle XML and JSON persistence and error message boxes, and read or attach identity data
 * on Revit elements. The methods keep no state of their own and do not depend on each other,
 * except that GetAllTypeAndMessageFormatted feeds ErrorBox_AllMessage and FirstOrNull is used by
 * several lookups elsewhere. Only SetEntitiesIfMissing opens a Revit transaction itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using Element = Autodesk.Revit.DB.Element;
using UnitSystem = Autodesk.Revit.DB.DisplayUnit;

namespace PribeDex.Interop.StruXml.Revit
{
    static class Extensions
    {
        /// <summary>
        /// The list always has two entries, the start release first and the end release second.
        /// </summary>
        public static List<Connectivity_type> CreateConnectivityList(this Data.Releases releases)
        {
            return new List<Connectivity_type>
            {
                releases.StartRelease.ToConnectivityType(),
                releases.EndRelease.ToConnectivityType()
            };
        }

        // ReSharper disable once InconsistentNaming
        public static Connectivity_type ToConnectivityType(this ReleaseValue releaseValue)
        {
            // Each connectivity flag is the negation of the matching release flag. Fx, Fy and Fz
            // map to M_x, M_y and M_z, and Mx, My and Mz map to R_x, R_y and R_z, so a release
            // with Fx = true gives M_x = false.
            return new Connectivity_type
            {
                M_x = !releaseValue.Fx,
                M_y = !releaseValue.Fy,
                M_z = !releaseValue.Fz,
                R_x = !releaseValue.Mx,
                R_y = !releaseValue.My,
                R_z = !releaseValue.Mz
            };
        }
        
        public static IEnumerable<TSource> TrimNull<TSource>(
            this IEnumerable<TSource> source)
            where TSource : class
        {
            // Deferred filter: null items are skipped each time the result is enumerated.
            return source.Where(sourceItem => sourceItem != null);
        }

        public static int ToInt(this bool b)
        {
            if (b) return 1;
            else return 0;
        }

        /// <summary>
        /// Statics.Feet works as metres per foot here. This method divides by it and FeetToMeter
        /// multiplies by it, so the two undo each other.
        /// </summary>
        public static double MeterToFeet(this double d)
        {
            return d / Statics.Feet;
        }

        public static double FeetToMeter(this double d)
        {
            return d * Statics.Feet;
        }

        /// <summary>
        /// Adds one version per item, carrying its Guid and Last_change; a null list adds nothing.
        /// </summary>
        public static void AddListToResult<T>(this List<UpdateElementVersion> result, List<T> list)
            where T : ICommonProperties
        {
            if (list == null) return;
            foreach (T item in list)
                result.Add(new UpdateElementVersion { ItemStruXml = item, Guid = item.Guid, LastChange = item.Last_change });
        }

        /// <summary>
        /// Applies the metre-to-feet division and then divides by 1000, so 1000 mm gives the same
        /// result as MeterToFeet(1).
        /// </summary>
        public static double MilliMeterToFeet(this double d)
        {
            return d / Statics.Feet / 1000;
        }

        /// <summary>
        /// Linear scan with ordinal string equality, so each call costs one pass over the
        /// collection. A null o is added only if no null is already present.
        /// </summary>
        public static void AddIfNotContains(this ICollection<string> c, string o)
        {
            foreach (var v in c)
            {
                if (v == o) return;
            }
            c.Add(o);
        }

        /// <summary>
        /// The pairs follow the dictionary's enumeration order.
        /// </summary>
        public static List<Pair<K, V>> ToPairList<K, V>(this Dictionary<K, V> d)
        {
            return d.Select(x => new Pair<K, V>(x.Key, x.Value)).ToList();
        }

        /// <summary>
        /// Uses Add, so a key already in t throws ArgumentException, and the entries copied before
        /// it stay in t.
        /// </summary>
        public static void AddRange<K, V>(this Dictionary<K, V> t, Dictionary<K, V> o)
        {
            foreach (var v in o)
                t.Add(v.Key, v.Value);
        }

        /// <summary>
        /// Returns null when the key is missing, because V is a reference type. A null key throws
        /// from TryGetValue.
        /// </summary>
        public static V GetValueOrDefault<K, V>(this Dictionary<K, V> d, K k) where V : class
        {
            V tmp = default;
            d.TryGetValue(k, out tmp);
            return tmp;
        }


        // Get dictionary with better performance if keys can't be identical like in ElementIds
        public static Dictionary<K, V> ToDictionarySafe<S, K, V>(this IEnumerable<S> source,
            Func<S, K> keySelector, Func<S, V> elementSelector)
        {
            var d = new Dictionary<K, V>();
            foreach (var s in source)
            {
                // Assigning through the indexer instead of calling Add means a repeated key
                // overwrites the earlier entry, so the last element with that key wins and nothing
                // throws.
                d[keySelector(s)] = elementSelector(s);
            }
            return d;
        }

        /// <summary>
        /// Compares only the First member of each triple, with ordinal string equality.
        /// </summary>
        public static bool ContainsAsFirst(this List<Trinity<string, string, string>> l, string c)
        {
            foreach (var j in l)
            {
                if (j.First == c) return true;
            }
            return false;
        }

        public static string GetAllTypeAndMessageFormatted(this Exception e)
        {
            // Outermost exception first. Each inner exception is appended recursively after a
            // blank line, so an exception with one inner exception gives "OuterType\nouter
            // message\n\nInnerType\ninner message".
            var txt = e.GetType() + "\n" + e.Message;
            if (e.InnerException != null)
            {
                txt += "\n\n" + e.InnerException.GetAllTypeAndMessageFormatted();
            }
            return txt;
        }

        /// <summary>
        /// Returns the first item in collection order that matches, or null when none does.
        /// </summary>
        public static T Find<T>(this ObservableCollection<T> c, Func<T, bool> f) where T: class
        {
            foreach (var v in c)
            {
                if (f(v)) return v;
            }
            return null;
        }

        public static TSource FirstOrNull<TSource>(
            this IEnumerable<TSource> source, Func<TSource, bool> predicate)
            where TSource : class
        {
            foreach (var v in source)
            {
                if (predicate(v)) return v;
            }

            return null;
        }

        /// <summary>
        /// Same search as FirstOrNull, but returns else_ instead of null when nothing matches.
        /// </summary>
        public static TSource FirstOrElse<TSource>(
            this IEnumerable<TSource> source, Func<TSource, bool> predicate, TSource else_)
            where TSource : class
        {
            foreach (var v in source)
            {
                if (predicate(v)) return v;
            }

            return else_;
        }

        /// <summary>
        /// Priority search: the whole source is scanned for predicate0 before predicate1 is tried.
        /// A later item matching predicate0 therefore beats an earlier one that only matches
        /// predicate1, and the source may be enumerated twice.
        /// </summary>
        public static TSource FirstOfSome<TSource>(
            this IEnumerable<TSource> source, Func<TSource, bool> predicate0, Func<TSource, bool> predicate1)
            where TSource : class
        {
            foreach (var v in source)
            {
                if (predicate0(v)) return v;
            }
            foreach (var v in source)
            {
                if (predicate1(v)) return v;
            }

            return null;
        }

        /// <summary>
        /// Same priority search with a third predicate as the last resort, so the source may be
        /// enumerated up to three times.
        /// </summary>
        public static TSource FirstOfSome<TSource>(
            this IEnumerable<TSource> source, Func<TSource, bool> predicate0, Func<TSource, bool> predicate1, Func<TSource, bool> predicate2)
            where TSource : class
        {
            foreach (var v in source)
            {
                if (predicate0(v)) return v;
            }
            foreach (var v in source)
            {
                if (predicate1(v)) return v;
            }
            foreach (var v in source)
            {
                if (predicate2(v)) return v;
            }

            return null;
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
            this IEnumerable<TSource> source, Func<TSource, TKey> func)
            where TSource : class
        {
            // The dictionary is filled at call time, and a later item replaces an earlier one with
            // the same key. Keys a, b, a therefore keep the second a and b, and the output order
            // follows the dictionary's enumeration. A null key throws.
            var d = new Dictionary<TKey, TSource>();
            foreach (var v in source)
            {
                d[func(v)] = v;
            }
            return d.Select(x => x.Value);
        }

        public static T MaxBy<T>(this IEnumerable<T> c, Func<T, double> f) where T : class
        {
            // The comparison is a strict greater-than, so the first of several equal maxima wins.
            // An empty source returns null, and NaN scores never win because comparisons with NaN
            // are false.
            var max = double.MinValue;
            T maxElement = null;
            foreach (var v in c)
            {
                var r = f(v);
                if (r > max)
                {
                    max = r;
                    maxElement = v;
                }
            }
            return maxElement;
        }

        public static T MinBy<T>(this IEnumerable<T> c, Func<T, double> f) where T : class
        {
            // Mirror of MaxBy: the first of several equal minima is kept, and an empty source or
            // all-NaN scores give null.
            var min = double.MaxValue;
            T minElement = null;
            foreach (var v in c)
            {
                var r = f(v);
                if (r < min)
                {
                    min = r;
                    minElement = v;
                }
            }
            return minElement;
        }



        public static string GetStruXMLGuid(this Element e)
        {
            // The first call on an element without Identity data creates one with a new Guid and
            // the local current time and stores it on the element. Later calls return that same
            // Guid.
            var data = e.GetEntity<Identity>();

            if (data == null)
            {
                data = new Identity(Guid.NewGuid(), DateTime.Now, true);
                e.SetEntity(data);
            }

            return data.Guid.ToString();
        }

        public static bool IsPrismatic(FamilySymbol symbol)
        {
            var opt = new Options();
            opt.DetailLevel = ViewDetailLevel.Fine;
            var solids = symbol.get_Geometry(opt).Where(x => x is Solid).Select(x => x as Solid).ToList();
            var solidsWithFaces = solids.Where(x => !x.Faces.IsEmpty).ToList();
            // Starts true, so a symbol with no solids that have faces counts as prismatic.
            var result = true;
            foreach (var s in solidsWithFaces)
            {
                var faces = s.Faces;
                // The first face is taken as an end cap: the edges on its loops must equal the
                // loop count over all faces minus that cap's loops counted twice, once per end. A
                // box whose first face is a 4-edge end gives 4 == 6 - 2, and a square tube with
                // two 4-edge loops per end gives 8 == 12 - 4.
                var firstFaces = faces.get_Item(0);
                var vertexCount = firstFaces.EdgeLoops.ToList().Sum(x => x.Size);
                var totalCount = 0;
                foreach (Autodesk.Revit.DB.Face f in faces)
                {
                    totalCount += f.EdgeLoops.Size;
                }

                var totalVertexCount = firstFaces.EdgeLoops.Size * 2; // face edges both above and below
                result &= vertexCount == totalCount - totalVertexCount;
            }

            return result;
        }

        public static void SetEntitiesIfMissing<T, U>(this Document document, IEnumerable<Pair<T, U>> elements)
        where T: Element
        where U: BaseData
        {
            // Opens and commits its own transaction, so it cannot run while another transaction is
            // open on the document. Pairs with null data are skipped, and elements that already
            // carry a U entity keep it.
            var transaction = new Transaction(document, "Repair Identity Data");
            transaction.Start();
            foreach (var v in elements)
            {
                if (v.Second == null) continue;
                var data = v.First.GetEntity<U>();
                if (data == null)
                {
                    v.First.SetEntity(v.Second);
                }
            }
            transaction.Commit();
        }

        /// <summary>
        /// True as soon as any item matches. An empty collection gives false.
        /// </summary>
        public static bool Contains<T>(this IEnumerable<T> coll, Func<T, bool> comparer)
        {
            foreach (var v in coll)
            {
                if (comparer(v)) return true;
            }
            return false;
        }

        public static Result ErrorBox(this Exception e)
        {
            // Shown instead of a blank message when the exception message is empty.
            const string unknownError = "Unknown error.";
            
            MessageBox.Show(e.Message == "" ? unknownError : e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            // Returns Succeeded even though an error was shown; the box is modal, so this happens
            // only after the user closes it.
            return Result.Succeeded;
        }

        public static Result ErrorBox_AllMessage(this Exception e, string pretext = "")
        {
            const string unknownError = "Unknown error.";
            
            var detailedError = e.GetAllTypeAndMessageFormatted();
            // pretext is joined to the details with no separator, so the caller must include its
            // own spacing or newline.
            MessageBox.Show(pretext + (detailedError == "" ? unknownError : detailedError), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            return Result.Succeeded;
        }

        
        public static void ObjToXML<T>(this T obj, string file) where T : class
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // StreamWriter creates the file or overwrites an existing one.
            TextWriter textWriter = new StreamWriter(file);
            serializer.Serialize(textWriter, obj);
            textWriter.Close();
        }

        public static T XMLToObj<T>(string file) where T : class
        {
            // The file's root must match T's XmlSerializer mapping; a mismatch throws
            // InvalidOperationException.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            TextReader textReader = new StreamReader(file);
            var o = serializer.Deserialize(textReader) as T;
            textReader.Close();
            return o;
        }
        public static T XMLStreamToObj<T>(Stream stream) where T : class
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // Reads from the stream's current position and leaves it open; the caller owns and
            // disposes it.
            return serializer.Deserialize(stream) as T;
        }

        public static List<T> SelectByIndexes<T>(this List<T> l, List<int> indexes) where T : class
        {
            var returnList = new List<T>();
            foreach (var index in indexes)
            {
                // Keeps the order of indexes, repeats an item for a repeated index, and throws for
                // an index outside the list.
                returnList.Add(l[index]);
            }
            return returnList;
        }

        public static List<int> GetSelectedDataGridIndexes(this DataGrid dataGrid)
        {
            var returnIndexes = new List<int>();

            // Results come in grid order, not selection order. Matching uses reference equality on
            // object, costing items times selected comparisons.
            for (int i = 0; i < dataGrid.Items.Count; i++)
            {
                foreach (var o in dataGrid.SelectedItems)
                {
                    if (dataGrid.Items[i] == o)
                    {
                        returnIndexes.Add(i);
                        break;
                    }
                }
            }
            return returnIndexes;
        }

        public static QuadraticMatrix3 GetMatrix(this Transform transform)
        {
            // Built from the basis vectors only, X then Y then Z, so the transform's origin is
            // dropped.
            return new QuadraticMatrix3(
                transform.BasisX.ToPoint3D(true),
                transform.BasisY.ToPoint3D(true),
                transform.BasisZ.ToPoint3D(true)
            );
        }

        public static double Abs(this double d)
        {
            return Math.Abs(d);
        }

        public static string PutSpacesBeforeUpperCaseLetters(this string s)
        {
            if (s.Length == 0) return "";
            // The first character is never preceded by a space: "ExportGrids" becomes "Export
            // Grids" and "ABC" becomes "A B C".
            var ret = s[0].ToString();
            for (var i = 1; i < s.Length; ++i)
            {
                var c = s[i];
                if (char.IsUpper(c))
                {
                    ret += " ";
                }
                ret += c.ToString();
            }
            return ret;
        }

        public static T CloneViaXml<T>(this T instance) where T : class
        {
            // ReSharper disable once PossibleNullReferenceException
            var serializer = new XmlSerializer(typeof(T));
            // Deep copy through XML: only what XmlSerializer writes, public read-write members,
            // survives the round trip.
            var ms = new MemoryStream();
            serializer.Serialize(ms, instance);
            // Rewinding is required because Serialize leaves the position at the end, where
            // Deserialize would find no data.
            ms.Seek(0, SeekOrigin.Begin);
            return serializer.Deserialize(ms) as T;
        }

        public static List<T> NullInit<T>(this List<T> collection)
        {
            // A new empty list is returned for null but not stored back, so the caller's field
            // stays null unless reassigned.
            return (collection == null ? new List<T>() : collection);
        }

        public static List<TResult> SelectList<TSource, TResult>(this IEnumerable<TSource> source,
            Func<TSource, TResult> selector)
        {
            return source.Select(selector).ToList();
        }

        public static void ForEachOfType<T>(this List<object> objects, Action<T> functor) where T: class
        {
            foreach (var o in objects)
            {
                // The is test is false for null, so null entries and objects of other types are
                // skipped.
                if (o is T)
                {
                    functor.Invoke(o as T);
                }
            }
        }

        public static T As<T>(this object o) where T: class
        {
            return (o is T ? o as T : null);
        }

        /// <summary>
        /// Writes to %AppData%\PribeDex\Interop\Revit, and the folder is not created here. Every
        /// failure is swallowed, so a save can fail without any notice.
        /// </summary>
        public static void ToJson<T>(this T element, string fileName)
            where T : class
        {
            try
            {
                var filePath = Path.Combine(
                    Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                    "PribeDex\\Interop\\Revit",
                    fileName);

                // IncludeFields makes public fields serialize, which System.Text.Json otherwise
                // skips, so a type made only of fields would be written as {}.
                var options = new System.Text.Json.JsonSerializerOptions
                {
                    IncludeFields = true,
                    WriteIndented = true,
                };
                var jsonString = System.Text.Json.JsonSerializer.Serialize(element, options);
                File.WriteAllText(filePath, jsonString);
            }
            catch (Exception)
            {
                // ignored
            }
        }
        public static T FromJson<T>(this string fileName)
            where T : class, new()
        {
            // Reads from the same application-data folder that ToJson writes to.
            try
            {
                var jsonString = File.ReadAllText(
                    Path.Combine(
                        Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                        "PribeDex\\Interop\\Revit",
                        fileName)
                );
                var options = new System.Text.Json.JsonSerializerOptions
                {
                    IncludeFields = true,
                };
                // A file holding the JSON literal null makes this return null rather than a new T.
                return System.Text.Json.JsonSerializer.Deserialize<T>(jsonString, options);
            }
            catch (Exception)
            {
                // ignored
                return new T();
            }
        }
    }
}
