/*
 * Public-field settings holder whose constructor only creates an empty replacement table and sets
 * the encoding name.
 */
using System.Collections;
using System.Windows.Forms;

public class ConverterOptionHolder {

	public Hashtable reps;
	public bool changed = false;
	public string ULYEncoding = "";
	public string username = "";
	public string pwd = "";
	public ConverterOptionHolder () {
		reps = new Hashtable();
		ULYEncoding = "iso-8859-1";
	}
}
