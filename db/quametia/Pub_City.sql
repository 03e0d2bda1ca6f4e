-- Pub_City (QuameTia.Pub_City); its table stands in branch.sql.
create function SelectAllPub_City(City_Province_Ref bigint = null)
returns setof Pub_City language sql as $$
  select * from Pub_City c
  where ($1 is null or c.City_Province_Ref = $1)
  order by c.City_Name $$;

-- Each province's centre, which no page adds.
insert into Pub_City (City_Province_Ref, City_Name)
  select p.Province_ID, c.City_Name from Pub_Province p join (values
    ('آذربایجان شرقی', 'تبریز'), ('آذربایجان غربی', 'ارومیه'), ('اردبیل', 'اردبیل'), ('اصفهان', 'اصفهان'), ('البرز', 'کرج'),
    ('ایلام', 'ایلام'), ('بوشهر', 'بوشهر'), ('تهران', 'تهران'), ('چهارمحال و بختیاری', 'شهرکرد'), ('خراسان جنوبی', 'بیرجند'),
    ('خراسان رضوی', 'مشهد'), ('خراسان شمالی', 'بجنورد'), ('خوزستان', 'اهواز'), ('زنجان', 'زنجان'), ('سمنان', 'سمنان'),
    ('سیستان و بلوچستان', 'زاهدان'), ('فارس', 'شیراز'), ('قزوین', 'قزوین'), ('قم', 'قم'), ('کردستان', 'سنندج'), ('کرمان', 'کرمان'),
    ('کرمانشاه', 'کرمانشاه'), ('کهگیلویه و بویراحمد', 'یاسوج'), ('گلستان', 'گرگان'), ('گیلان', 'رشت'), ('لرستان', 'خرم‌آباد'),
    ('مازندران', 'ساری'), ('مرکزی', 'اراک'), ('هرمزگان', 'بندرعباس'), ('همدان', 'همدان'), ('یزد', 'یزد')
  ) c (Province_Name, City_Name) on c.Province_Name = p.Province_Name
  order by p.Province_ID;
