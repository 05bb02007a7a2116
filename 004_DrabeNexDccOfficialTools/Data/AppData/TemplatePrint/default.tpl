{
  "Name": "套打票据",
  "PrinterName": "",
  "Copies": 1,
  "Margin": { "Left": 0, "Right": 0, "Top": 0, "Bottom": 0 },
  "BillWidth": 9.5,
  "BillHeight": 5.5,
  "OffsetX": 0,
  "OffsetY": 0,
  "DataTable": "",
  "ExtendTableName": "",
  "PrintItems": [
    { "Name": "名称", "Font": "宋体, 12pt", "Color": "", "Format": "", "X": 20, "Y": 20 },
    { "Name": "数量", "Font": "宋体, 12pt", "Color": "", "Format": "N0", "X": 120, "Y": 20 },
    { "Name": "金额", "Font": "宋体, 12pt", "Color": "", "Format": "N2", "X": 170, "Y": 20 },
    { "Name": "打印日期", "Font": "宋体, 10pt", "Color": "", "Format": "", "X": 170, "Y": 120 }
  ],
  "ExtendDataItems": [
    { "OptName": "打印日期", "OptValue": "", "Source": "Today" }
  ]
}
