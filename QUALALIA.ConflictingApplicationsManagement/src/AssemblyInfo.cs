using System;
using System.Reflection;
using System.IO;

public class AssemblyInfo
{
    #region Private Data Members
    System.Type myType;
    #endregion

    #region Constructor
    public AssemblyInfo()
    {
        myType = typeof(QUALALIA.ConflictingApplicationsManagement.ConAppManagement);
    }
    #endregion

    #region Properties
    public string AssemblyName
    {
        get
        {
            return myType.Assembly.GetName().Name.ToString();
        }
    }

    public string FullAssemblyName
    {
        get
        {
            return myType.Assembly.GetName().FullName.ToString();
        }
    }

    public string CodeBase
    {
        get
        {
            return myType.Assembly.CodeBase;
        }
    }

    public string Copyright
    {
        get
        {
            System.Type atype = typeof(AssemblyCopyrightAttribute);

            object[] attributes = myType.Assembly.GetCustomAttributes(atype, false);
            AssemblyCopyrightAttribute aca = (AssemblyCopyrightAttribute)attributes[0];
            return aca.Copyright;
        }
    }

    public string Company
    {
        get
        {
            System.Type atype = typeof(AssemblyCompanyAttribute);

            object[] attributes = myType.Assembly.GetCustomAttributes(atype, false);
            AssemblyCompanyAttribute aca = (AssemblyCompanyAttribute)attributes[0];
            return aca.Company;
        }
    }

    public string Description
    {
        get
        {
            System.Type atype = typeof(AssemblyDescriptionAttribute);

            object[] attributes = myType.Assembly.GetCustomAttributes(atype, false);
            AssemblyDescriptionAttribute aca = (AssemblyDescriptionAttribute)attributes[0];
            return aca.Description;
        }
    }

    public string Product
    {
        get
        {
            System.Type atype = typeof(AssemblyProductAttribute);

            object[] attributes = myType.Assembly.GetCustomAttributes(atype, false);
            AssemblyProductAttribute aca = (AssemblyProductAttribute)attributes[0];
            return aca.Product;
        }
    }

    public string Title
    {
        get
        {
            System.Type atype = typeof(AssemblyTitleAttribute);

            object[] attributes = myType.Assembly.GetCustomAttributes(atype, false);
            AssemblyTitleAttribute aca = (AssemblyTitleAttribute)attributes[0];
            return aca.Title;
        }
    }

    public string Version
    {
        get
        {
            return myType.Assembly.GetName().Version.ToString();
        }
    }

    public string ModificationDate
    {
        get
        {
            string fname = this.CodeBase.Substring(8); //get ridd of the file:///
            FileInfo fi = new FileInfo(fname);
            return fi.LastWriteTime.ToString();
        }
    }
    #endregion

    #region Override Methods
    public override string ToString()
    {
        try
        {
            return "V=" + this.Version + ";ModDate=" + this.ModificationDate + " " + this.CodeBase;
        }
        catch (Exception ex)
        {
            return ex.ToString();
        }
    }
    #endregion
}
