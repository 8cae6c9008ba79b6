/*
 * Declares mapping between CxF v3 color specifications and illuminants in both directions,
 * including turning a whole resources block into a keyed dictionary and looking one up by device
 * model and serial number.
 */
using com.colorexchangeformat.v3;
using WelroLio.Core.ColorObjects;
using System.Collections.Generic;

namespace WelroLio.Core.Serialization
{
	public interface ICxf3ColorSpecConverter
	{
		IlluminantColor ConvertToIlluminant(ColorSpecification cxfColorSpec);
		Dictionary<string, IlluminantColor> ConvertToIlluminantDictionary(Resources cxfResources);
		IlluminantColor ConvertToDeviceIlluminant(string deviceModelNumber, string deviceSerialNumber);
		
		ColorSpecification ConvertToCxfColorSpecification(IlluminantColor illuminant);
	}
}
