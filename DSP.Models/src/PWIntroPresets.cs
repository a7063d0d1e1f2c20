using DSP.Common;
using DSP.Config;
using DSP.Models;
