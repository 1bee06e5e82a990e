/*
 * Exercises two pieces of behaviour with fixed sample data. Test sorts five mixed letter-and-digit
 * names with AlphanumComparatorFast and writes them to Trace. LinqTest builds three rows of four
 * items each and defines a LINQ grouping of the rows by the DispName of each row's first item. The
 * nested classes TestValue, TestItem and TestRow only carry that sample data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

namespace SelleNo
{
  public class Tester 
  {
    /// <summary>
    /// Has five slots, one for each name Test assigns.
    /// </summary>
    private string[] _names = new string[5];
    /// <summary>
    /// AlphanumComparatorFast implements only the non-generic IComparer, so Array.Sort uses its
    /// non-generic overload. The sorted names are written one per line to the Trace listeners.
    /// </summary>
    public void Test()
    {
      // These names disordered.
      _names[0] = "erster00";
      _names[1] = "000zwei44ter";
      _names[2] = "ditter13";
      _names[3] = "vierter";
      _names[4] = "fünfter";

      // Sort Array in forward order.
      Array.Sort(_names, new AlphanumComparatorFast());

      // Write values in sorted order.
      foreach (string value in _names)
      {
        Trace.WriteLine(value);
      }
    }

    public  void LinqTest()
    {
      var testrowlist = new List<TestRow>();
      var testitemlist = new List<TestItem>();

      var testitem = new TestItem();
      testitem.DispName = "erster";  testitem.Value = new TestValue("wert");
      testitemlist.Add(testitem);
      testitem = new TestItem();
      testitem.DispName = "erster";  testitem.Value = new TestValue("wert");
      testitemlist.Add(testitem);
      testitem = new TestItem();
      testitem.Value = new TestValue("wertA"); testitem.DispName = "ersterPeng";
      testitemlist.Add(testitem);
      testitem = new TestItem();
      testitem.DispName = "erster";  testitem.Value = new TestValue("wert");
      testitemlist.Add(testitem);

      var testrow = new TestRow();
      testrow.ItemList = testitemlist;
      testrowlist.Add(testrow);


      testitemlist = new List<TestItem>();
      testitem = new TestItem();
      testitem.DispName = "erster";  testitem.Value = new TestValue("wert");
      testitemlist.Add(testitem);
      testitem = new TestItem();
      testitem.DispName = "erster";  testitem.Value = new TestValue("wert");
      testitemlist.Add(testitem);
      testitem = new TestItem();
      testitem.Value = new TestValue("wertA");  testitem.DispName = "zweiterPeng";
      testitemlist.Add(testitem);
      testitem = new TestItem();
      testitem.DispName = "zweiter";  testitem.Value = new TestValue("wert");
      testitemlist.Add(testitem);

      testrow = new TestRow();
      testrow.ItemList = testitemlist;
      testrowlist.Add(testrow);


      testitemlist = new List<TestItem>();
      testitem = new TestItem();
      testitem.DispName = "erster";  testitem.Value = new TestValue("wert");
      testitemlist.Add(testitem);
      testitem = new TestItem();
      testitem.DispName = "dritter";  testitem.Value = new TestValue("wert");
      testitemlist.Add(testitem);
      testitem = new TestItem();
      testitem.Value = new TestValue("wertA");  testitem.DispName = "dritterPeng";
      testitemlist.Add(testitem);
      testitem = new TestItem();
      testitem.DispName = "dritter";  testitem.Value = new TestValue("wert");
      testitemlist.Add(testitem);

      testrow = new TestRow();
      testrow.ItemList = testitemlist;
      testrowlist.Add(testrow);

      // Every row has four items, so ItemList[0] exists. All three first items have DispName
      // "erster", so this grouping yields a single group holding all three rows. The query is
      // deferred and runs only when it is enumerated.
      var queryList = from qrow in testrowlist
                      group qrow by qrow.ItemList[0].DispName;
      
      
    }
    
    /// <summary>
    /// Wraps one string so that items hold their value as an object reference.
    /// </summary>
    public class TestValue
    {
      private string _Value = null;
      public string Value
      {
        get { return _Value; }
        set { _Value = value; }
      }
      public TestValue(string val)
      {
        _Value = val;
      }
    }
    
    public class TestItem 
    {
      private TestValue _value=null;
      public TestValue Value
      {
        get { return _value; }
        set { _value = value; }
      }
      public string DispName
      {
        get { return _dispName; }
        set { _dispName = value; }
      }
      private string _dispName = "";
    }
    
    public class TestRow
    {
      /// <summary>
      /// Starts as an empty list; LinqTest replaces it through the setter with a list it builds.
      /// </summary>
      private List<TestItem> _ItemList = new List<TestItem>();
      public List<TestItem> ItemList
      {
        get { return _ItemList; }
        set { _ItemList = value; }
      }
    }
  }
}
